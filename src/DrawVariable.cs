using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The drawing state shared by every surface: the pages of the document in page order, the
    /// page shown, the tool in use with its pens and eraser, and the page commands. A page
    /// command ends the strokes still waiting in the current page's buffer before it leaves the
    /// page, and shows the page it arrives on through frmFishEyeMenu.ChangePage.
    /// </summary>
    public class DrawVariable
    {
        public enum DrawingType { None, Selection, FreeHand, Eraser, DrawLine, DrawShape, Textbox, Stamp, FloodFill, Cut, ZoomIn, ZoomMove, Spotlight, SpotlightMove, ScreenShade, FilmSlide, DocumentMove }

        /// <summary>
        /// Normal is a page of the document; None is a note page of a document object (CDoc),
        /// which is not listed in BoardList.
        /// </summary>
        public enum BoardType { None, Normal }

        public enum CutType { Rectangle, Polygon }

        /// <summary>
        /// The handle numbers of ShapeEvent, clockwise from the top-left corner.
        /// </summary>
        public enum ResizeNode { CBO_RGN_SIZE_TOPLEFT = 1, CBO_RGN_SIZE_TOP, CBO_RGN_SIZE_TOPRIGHT, CBO_RGN_SIZE_RIGHT, CBO_RGN_SIZE_BOTTOMRIGHT, CBO_RGN_SIZE_BOTTOM, CBO_RGN_SIZE_BOTTOMLEFT, CBO_RGN_SIZE_LEFT }

        private Bitmap m_NoneBitmap;

        public List<CBoard> BoardList { get; } = new List<CBoard>();
        public CBoard CurrentBoard { get; set; }
        /// <summary>
        /// The page shown before the last page change; ChangePage keeps it.
        /// </summary>
        public CBoard PreviousBoard { get; set; }

        /// <summary>
        /// Pens 1 to 3 of the pen menu: black, red and blue.
        /// </summary>
        public List<CPen> PenList { get; } = new List<CPen> { new CPen(Color.Black, 3), new CPen(Color.Red, 3), new CPen(Color.Blue, 3) };
        public CPen CurrentPen { get; set; }
        public CEraser CurrentEraser { get; } = new CEraser();
        public DrawingType MyDrawType { get; set; }
        public CShape.ShapeType MyShapeType { get; set; }
        /// <summary>
        /// The last tool chosen, with its pen item or shape type, which hotkey 221 chooses again.
        /// </summary>
        public DrawingType F2Func { get; set; }
        public object F2_FuncObject { get; set; }
        /// <summary>
        /// True while the whiteboard covers the screen, as it does from the start (a new
        /// document starts with the pen); false leaves only the minimised button.
        /// </summary>
        public bool CaptureMode { get; set; } = true;
        public CutType CutMode { get; set; }
        public List<Point> CutPoints { get; } = new List<Point>();
        public SelectionShapeMode SelectMode { get; set; }
        /// <summary>
        /// Set by every change to the document and cleared by a successful save.
        /// </summary>
        public bool IsDirty { get; set; }

        public DrawVariable()
        {
            CurrentPen = PenList[0];
        }

        /// <summary>
        /// A fully transparent bitmap of the screen size: what a layered window shows to show
        /// nothing, and the thumbnail of a page that has none yet.
        /// </summary>
        public Bitmap NoneBitmap
        {
            get { return m_NoneBitmap ?? (m_NoneBitmap = new Bitmap(Utilities.ScreenArea.Width, Utilities.ScreenArea.Height)); }
        }

        /// <summary>
        /// Adds an empty page after the current one, in the current page's whiteboard mode, and
        /// makes it current. With update false the caller shows it (ChangePage).
        /// </summary>
        public CBoard NewPage(bool update)
        {
            CBoard board = new CBoard(BoardList.Count + 1);
            board.IsOpenBoard = true;
            board.WBMode = CurrentBoard == null || CurrentBoard.WBMode;
            int index = BoardList.IndexOf(CurrentBoard);
            BoardList.Insert(index < 0 ? BoardList.Count : index + 1, board);
            Show(board, update);
            return board;
        }

        /// <summary>
        /// Nothing happens on the last page.
        /// </summary>
        public void NextPage()
        {
            int index = BoardList.IndexOf(CurrentBoard);
            if (index >= 0 && index < BoardList.Count - 1)
            {
                Show(BoardList[index + 1], true);
            }
        }

        /// <summary>
        /// Nothing happens on the first page.
        /// </summary>
        public void PrevPage()
        {
            int index = BoardList.IndexOf(CurrentBoard);
            if (index > 0)
            {
                Show(BoardList[index - 1], true);
            }
        }

        /// <summary>
        /// Shows a page of the document; a board that is not in BoardList is ignored.
        /// </summary>
        public void GotoPage(CBoard board)
        {
            if (board != null && BoardList.Contains(board))
            {
                Show(board, true);
            }
        }

        /// <summary>
        /// Removes the page and disposes it. The current page is replaced by the page that takes
        /// its place (or the one before, at the end), which update shows. With update a document
        /// keeps at least one page: deleting the last one leaves a new empty page; without it
        /// (InitPage clearing the document) the list may end empty, with no current page.
        /// </summary>
        public void DelPage(CBoard board, bool update)
        {
            int index = BoardList.IndexOf(board);
            if (index < 0)
            {
                return;
            }
            BoardList.Remove(board);
            board.IsDelete = true;
            if (update && BoardList.Count == 0)
            {
                BoardList.Add(new CBoard(1) { IsOpenBoard = true, WBMode = board.WBMode });
            }
            UpdateScreenNumber();
            if (board == CurrentBoard)
            {
                CurrentBoard = null;
                if (BoardList.Count > 0)
                {
                    Show(BoardList[Math.Min(index, BoardList.Count - 1)], update);
                }
            }
            board.Dispose();
        }

        public void ShowFirstPage()
        {
            if (BoardList.Count > 0)
            {
                Show(BoardList[0], true);
            }
        }

        /// <summary>
        /// Numbers the pages 1, 2, 3 ... in list order.
        /// </summary>
        public void UpdateScreenNumber()
        {
            for (int i = 0; i < BoardList.Count; i++)
            {
                BoardList[i].ScreenNumber = i + 1;
            }
        }

        private void Show(CBoard board, bool update)
        {
            ObneVexCore.FreeHandCore();
            CurrentBoard = board;
            UpdateScreenNumber();
            if (update)
            {
                CV.s_frmFishEyeMenu.ChangePage(true);
            }
        }
    }
}
