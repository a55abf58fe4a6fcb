using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// What every object on a board holds: strokes, lines, shapes, text boxes, pictures, media,
    /// web pages, groups, PowerPoint shapes and documents. The board, the undo commands and the
    /// tools reach the objects only through this interface.
    /// </summary>
    public interface IObject
    {
        string ID { get; set; }
        string Name { get; set; }

        Rectangle Bound { get; set; }
        Rectangle FirstBound { get; set; }
        Point ShiftPoint { get; set; }
        int ResizePoint { get; set; }
        float Rotation { get; set; }
        float BeforeRotation { get; set; }
        float Alpha { get; set; }

        bool Selected { get; set; }
        bool ShowBorder { get; set; }
        bool Deleted { get; set; }
        bool CloneObject { get; set; }
        bool IsReadonly { get; set; }
        bool LockInPlace { get; set; }
        bool LockInRotate { get; set; }
        bool LockWithoutIcon { get; set; }
        bool Magnetic { get; set; }
        IObject MagneticParent { get; set; }
        bool IsFlick { get; set; }

        bool IsEraser { get; set; }
        List<EraseRectangle> ErasePath { get; set; }
        string RecoverPath { get; set; }
        bool IsMedia { get; set; }
        bool IsRunning { get; set; }

        bool Link { get; set; }
        bool LinkCorner { get; set; }
        string LinkSound { get; set; }
        string LinkPage { get; set; }
        string LinkFunc { get; set; }
        string LinkScript { get; set; }

        string ActionCommand { get; set; }
        int ExecScriptLine { get; set; }
        CParserVars pv { get; set; }

        void InitObject();
        int HitTest(Point point, Point shiftValue, MouseButtons args);
        void HitFunction(int handle);
        bool RectangleInObject(Rectangle rect, Point shiftValue);
        Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber);
        void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation);
        void DrawSelected(Graphics g, Point shiftPoint);
        bool ExecuteCommand();
        bool DoEraser();
        void RecoverEraser();
        object Clone();
        void Dispose();
    }
}
