using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The cursors of the tools. The program's cursor art is missing, so each is the system
    /// cursor closest to it.
    /// </summary>
    public class CursorIcon
    {
        public Cursor ArrowCursor { get { return Cursors.Arrow; } }
        public Cursor CutCursor { get { return Cursors.Cross; } }
        public Cursor EraserToolCursor1 { get { return Cursors.Cross; } }
        public Cursor EraserToolCursor2 { get { return Cursors.Cross; } }
        public Cursor EraserToolCursor3 { get { return Cursors.Cross; } }
        public Cursor FileCursor { get { return Cursors.UpArrow; } }
        public Cursor FloodFillCursor { get { return Cursors.Cross; } }
        public Cursor HandCursor { get { return Cursors.Hand; } }
        public Cursor InsertCursor { get { return Cursors.IBeam; } }
        public Cursor MoveCursor { get { return Cursors.SizeAll; } }
        public Cursor OtherCursor { get { return Cursors.Default; } }
        public Cursor PencilToolCursor { get { return Cursors.Cross; } }
        public Cursor RotateCursor { get { return Cursors.Hand; } }
        public Cursor StampCursor { get { return Cursors.Cross; } }
    }
}
