using System;
using System.Drawing;

namespace ZenraNor
{
    public delegate void MyAction0();
    public delegate void MyAction1<T>(T arg);
    public delegate void MyAction2<T1, T2>(T1 arg1, T2 arg2);

    /// <summary>
    /// The undoable actions frmDrawSurfaceBase.ActionCommand records.
    /// </summary>
    public enum ActionType
    {
        NewObject,
        AddShape,
        DeleteShape,
        TrashShape,
        MoveShape,
        ResizeShape,
        RotateShape,
        ShapeProperty
    }

    /// <summary>
    /// What the selection tool does with the current drag.
    /// </summary>
    public enum SelectionShapeMode
    {
        None,
        Pointer,
        Move,
        Resize,
        Rotate,
        Clone
    }

    /// <summary>
    /// The look of an object used as a button: no effect, or its normal, hover and pressed faces.
    /// </summary>
    public enum ButtonEffectType
    {
        None,
        NormalStatus,
        MoveEffect,
        DownEffect,
        No = None
    }

    /// <summary>
    /// What a timeline frame asks of the board once it has run.
    /// </summary>
    [Flags]
    public enum TimeLineType
    {
        None = 0,
        InvalidateEx = 1,
        InvalidateExAndResizeMedia = 2
    }

    /// <summary>
    /// The kinds of file the gallery and a drop onto the board know.
    /// </summary>
    public enum MediaType
    {
        None,
        Image,
        Media,
        NXShape
    }

    /// <summary>
    /// The run state of an object's action script.
    /// </summary>
    public enum state
    {
        ready,
        running,
        interrupted
    }

    /// <summary>
    /// What an object's HitTest answers: -1 for nothing, 1 to 9 for the resize and rotate handles
    /// of ShapeEvent, P10 (0) for the body and the control-bar buttons of a document above them.
    /// It converts to the handle number, so it can be passed where a handle number is taken.
    /// </summary>
    [Serializable]
    public struct HandlePoint
    {
        public const int None = -1;
        public const int P10 = 0;
        public const int P1 = 1;
        public const int P2 = 2;
        public const int P3 = 3;
        public const int P4 = 4;
        public const int P5 = 5;
        public const int P6 = 6;
        public const int P7 = 7;
        public const int P8 = 8;
        public const int P9 = 9;
        public const int PrevButton = 11;
        public const int NextButton = 12;
        public const int SaveButton = 13;
        public const int FullScreenButton = 14;

        private int m_Value;

        public static explicit operator HandlePoint(int value)
        {
            HandlePoint hp;
            hp.m_Value = value;
            return hp;
        }

        public static implicit operator int(HandlePoint hp)
        {
            return hp.m_Value;
        }
    }

    /// <summary>
    /// One circle rubbed out of an object, relative to the object's top-left corner, with the
    /// rotation the object had then.
    /// </summary>
    [Serializable]
    public struct EraseRectangle
    {
        public Rectangle Bound;
        public float Rotation;
    }

    /// <summary>
    /// One point of a stroke.
    /// </summary>
    [Serializable]
    public class CPoint
    {
        public PointF Point;

        public CPoint(PointF point)
        {
            Point = point;
        }

        public CPoint(float x, float y)
        {
            Point = new PointF(x, y);
        }

        public float X
        {
            get { return Point.X; }
            set { Point.X = value; }
        }

        public float Y
        {
            get { return Point.Y; }
            set { Point.Y = value; }
        }
    }

    /// <summary>
    /// A 2D vector, used to space the stamps of a picture pen along a segment.
    /// </summary>
    public struct Vector
    {
        public double X;
        public double Y;

        public Vector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y); }
        }

        public void Normalize()
        {
            double length = Length;
            if (length != 0)
            {
                X /= length;
                Y /= length;
            }
        }

        public static Vector operator +(Vector a, Vector b)
        {
            return new Vector(a.X + b.X, a.Y + b.Y);
        }

        public static Vector operator -(Vector a, Vector b)
        {
            return new Vector(a.X - b.X, a.Y - b.Y);
        }

        public static Vector operator *(double s, Vector v)
        {
            return new Vector(s * v.X, s * v.Y);
        }
    }
}
