using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZenraNor
{
    /// <summary>
    /// One page: its objects and undo history, the object and stroke being drawn, the
    /// background, the effects and the thumbnail. SaveBoard writes a page as a folder: Board.ini
    /// (ID, title, tag, whiteboard mode, background style), Shapes.dat (all objects as one
    /// BinaryFormatter graph, so magnetic parents stay shared), Background.png, Screen.png (the
    /// thumbnail) and, for each document object, a folder named after its ID holding its note
    /// pages Board1, Board2 ... A page read back from such a folder (OpenBoardPath) opens
    /// lazily: PreOpenBoardData reads what the page sorter needs, OpenBoard the objects.
    /// </summary>
    public class CBoard
    {
        public enum BackgroundStyle { None, White, Screen, Custom }

        /// <summary>The board types are DrawVariable's; CDoc names its note pages' type here.</summary>
        public static class BoardType
        {
            public const DrawVariable.BoardType None = DrawVariable.BoardType.None;
        }

        /// <summary>
        /// The picture a Screen background without a snapshot of its own shows; one for the whole
        /// document, saved with it.
        /// </summary>
        public static Bitmap ParentImage;

        /// <param name="id">The page number it starts with.</param>
        public CBoard(int id)
        {
            ScreenNumber = id;
        }

        public ShapeList ShapeList { get; } = new ShapeList();
        public CommandManager CommandManager { get; } = new CommandManager();
        /// <summary>
        /// The object selected, or being drawn, moved or resized.
        /// </summary>
        public IObject Shape { get; set; }
        /// <summary>
        /// The object a clone drag was started from.
        /// </summary>
        public IObject CloneShape { get; set; }
        /// <summary>
        /// The pen stroke being drawn.
        /// </summary>
        public CStroke Stroke { get; set; }
        /// <summary>
        /// True shows the page on its own background; false over the desktop.
        /// </summary>
        public bool WBMode { get; set; }
        public DrawVariable.DrawingType EffectMode { get; set; }
        public CZoom Zoom { get; } = new CZoom();
        public CSpotlight Spotlight { get; } = new CSpotlight();
        public Bitmap BgBitmap { get; set; }
        public BackgroundStyle BgStyle { get; set; } = BackgroundStyle.White;
        public string BoardID { get; set; } = Utilities.NewGuid();
        public string Title { get; set; } = "";
        public string Tag { get; set; } = "";
        public int ScreenNumber { get; set; }
        /// <summary>
        /// The page's thumbnail, a quarter of the screen size; null until the page was shown,
        /// printed for it or read with PreOpenBoardData.
        /// </summary>
        public Bitmap TempScreenBitmap { get; set; }
        /// <summary>
        /// For a note page, the page its document lies on.
        /// </summary>
        public CBoard ParentBoard { get; set; }
        public DrawVariable.BoardType MyBoardType { get; set; } = DrawVariable.BoardType.Normal;
        /// <summary>
        /// False until OpenBoard has read the objects (a page with no OpenBoardPath has none).
        /// </summary>
        public bool IsOpenBoard { get; set; }
        public string OpenBoardPath { get; set; }
        public bool IsDelete { get; set; }

        /// <summary>
        /// Takes the thumbnail from the page as PrintBoard draws it with its background.
        /// </summary>
        public void UpdateTempScreen()
        {
            if (IsDelete)
            {
                return;
            }
            using (Bitmap print = PrintBoard(CV.s_frmDrawSurface, true, false))
            {
                Bitmap old = TempScreenBitmap;
                TempScreenBitmap = Utilities.ResizeBitmap(print, Math.Max(1, print.Width / 4), Math.Max(1, print.Height / 4), print.Width, print.Height);
                if (old != null)
                {
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the objects and the background from OpenBoardPath. Attached files that are gone
        /// from where they were are looked for by name in the document's resource folder, where
        /// Save stores them.
        /// </summary>
        public void OpenBoard()
        {
            IsOpenBoard = true;
            if (OpenBoardPath == null)
            {
                return;
            }
            string file = OpenBoardPath + "\\Shapes.dat";
            if (File.Exists(file))
            {
                List<IObject> shapes;
                using (FileStream stream = File.OpenRead(file))
                {
                    shapes = (List<IObject>)new BinaryFormatter().Deserialize(stream);
                }
                foreach (IObject obj in shapes)
                {
                    MapFiles(obj, Attached);
                    CDoc doc = obj as CDoc;
                    if (doc != null && Directory.Exists(OpenBoardPath + "\\" + doc.ID))
                    {
                        doc.OpenBoardPath = OpenBoardPath + "\\" + doc.ID;
                    }
                }
                ShapeList.AddRange(shapes);
                ShapeList.UnSelectedAll();
            }
            if (BgBitmap == null)
            {
                BgBitmap = LoadBitmap(OpenBoardPath + "\\Background.png");
            }
        }

        /// <summary>
        /// Reads from OpenBoardPath what is known of a page before it is opened: its ID, title,
        /// tag, whiteboard mode, background style and thumbnail.
        /// </summary>
        public void PreOpenBoardData()
        {
            CINI ini = new CINI(OpenBoardPath + "\\Board.ini");
            BoardID = ini.ReadValue("Board", "BoardID", BoardID);
            Title = ini.ReadValue("Board", "Title", Title);
            Tag = ini.ReadValue("Board", "Tag", Tag);
            WBMode = Convert.ToBoolean(ini.ReadValue("Board", "WBMode", WBMode.ToString()));
            BgStyle = (BackgroundStyle)Enum.Parse(typeof(BackgroundStyle), ini.ReadValue("Board", "BgStyle", BgStyle.ToString()));
            TempScreenBitmap = LoadBitmap(OpenBoardPath + "\\Screen.png");
        }

        /// <summary>
        /// Draws the page's background over the whole of screen: white, under the picture of a
        /// Custom background (BgBitmap) or a Screen background (its snapshot BgBitmap, else the
        /// document's ParentImage).
        /// </summary>
        public void SetBackground(Bitmap screen)
        {
            using (Graphics g = Graphics.FromImage(screen))
            {
                g.Clear(Color.White);
                Bitmap picture = BgStyle == BackgroundStyle.Custom ? BgBitmap : BgStyle == BackgroundStyle.Screen ? BgBitmap ?? ParentImage : null;
                if (picture != null)
                {
                    g.DrawImage(picture, new Rectangle(Point.Empty, screen.Size));
                }
            }
        }

        /// <summary>
        /// Writes the page into the folder path (see the class) and, with addToZip, adds the
        /// folder to zip under its own name. A page not opened yet is opened first, so nothing
        /// of it is lost. The attached files are not copied: the caller adds those that
        /// GetAttachFiles names to the resource folder storagePath of the archive.
        /// </summary>
        public void SaveBoard(string path, CZip zip, bool addToZip, string storagePath)
        {
            if (this == CV.DrawVar.CurrentBoard)
            {
                ObneVexCore.FreeHandCore();
            }
            if (!IsOpenBoard)
            {
                OpenBoard();
            }
            if (TempScreenBitmap == null && MyBoardType == DrawVariable.BoardType.Normal)
            {
                UpdateTempScreen();
            }
            Directory.CreateDirectory(path);
            CINI ini = new CINI(path + "\\Board.ini");
            ini.WriteValue("Board", "BoardID", BoardID);
            ini.WriteValue("Board", "Title", Title);
            ini.WriteValue("Board", "Tag", Tag);
            ini.WriteValue("Board", "WBMode", WBMode.ToString());
            ini.WriteValue("Board", "BgStyle", BgStyle.ToString());
            SavePicture(BgBitmap, path + "\\Background.png");
            SavePicture(TempScreenBitmap, path + "\\Screen.png");
            List<IObject> shapes = ShapeList.GetAllShape();
            foreach (IObject obj in shapes)
            {
                // An object makes its ID when the ID is first read; this writes it with the object.
                obj.ID = obj.ID;
            }
            using (FileStream stream = File.Create(path + "\\Shapes.dat"))
            {
                new BinaryFormatter().Serialize(stream, shapes);
            }
            foreach (IObject obj in shapes)
            {
                if (obj is CDoc)
                {
                    SaveNotes((CDoc)obj, path + "\\" + obj.ID, storagePath);
                }
            }
            if (addToZip)
            {
                zip.AddFile(path, "", "");
            }
        }

        /// <summary>
        /// Writes the note pages of a document object into folder as Board1, Board2 ...: those it
        /// holds, or, while it has not loaded them, those still in its OpenBoardPath.
        /// </summary>
        private static void SaveNotes(CDoc doc, string folder, string storagePath)
        {
            for (int i = 1; ; i++)
            {
                CBoard note = doc.BoardList != null && i <= doc.BoardList.Count ? doc.BoardList[i - 1] : null;
                if (note == null && doc.OpenBoardPath != null && Directory.Exists(doc.OpenBoardPath + "\\Board" + i))
                {
                    note = new CBoard(i) { OpenBoardPath = doc.OpenBoardPath + "\\Board" + i, MyBoardType = DrawVariable.BoardType.None };
                }
                if (note == null)
                {
                    return;
                }
                note.SaveBoard(folder + "\\Board" + i, null, false, storagePath);
            }
        }

        /// <summary>
        /// The page as a bitmap of the surface's size (the screen's without one): its objects,
        /// as they lie on the page, over a transparent ground, or with background over its
        /// background (in whiteboard mode) or the screen under the surfaces; with selection the
        /// selected objects show their frames.
        /// </summary>
        public Bitmap PrintBoard(frmDrawSurfaceBase surface, bool background, bool selection)
        {
            if (this == CV.DrawVar.CurrentBoard)
            {
                ObneVexCore.FreeHandCore();
            }
            Size size = surface != null ? surface.ClientSize : Utilities.ScreenArea.Size;
            Bitmap bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
            if (background && WBMode)
            {
                SetBackground(bmp);
            }
            using (Graphics g = Graphics.FromImage(bmp))
            {
                if (background && !WBMode)
                {
                    using (Bitmap screen = Utilities.CaptureWindow(false))
                    {
                        g.DrawImage(screen, 0, 0);
                    }
                }
                g.SmoothingMode = SmoothingMode.HighQuality;
                foreach (IObject obj in ShapeList.GetAllShape())
                {
                    obj.Draw(g, Point.Empty, obj.ShiftPoint, true);
                    if (selection && obj.Selected)
                    {
                        obj.DrawSelected(g, obj.ShiftPoint);
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// Adds to files the attached files of the page's objects (linked sounds, videos, Flash,
        /// GIF and document files, inside groups too) that exist.
        /// </summary>
        public void GetAttachFiles(List<string> files)
        {
            if (!IsOpenBoard)
            {
                OpenBoard();
            }
            foreach (IObject obj in ShapeList.GetAllShape())
            {
                MapFiles(obj, file =>
                {
                    if (file != null && File.Exists(file))
                    {
                        files.Add(file);
                    }
                    return file;
                });
            }
        }

        /// <summary>
        /// Disposes the objects, the history and the pictures of a page that is gone.
        /// </summary>
        public void Dispose()
        {
            foreach (IObject obj in ShapeList)
            {
                obj.Dispose();
            }
            ShapeList.Clear();
            ShapeList.StrokeBuffer.Clear();
            CommandManager.ClearAll();
            Zoom.FreeAll();
            if (BgBitmap != null)
            {
                BgBitmap.Dispose();
                BgBitmap = null;
            }
            if (TempScreenBitmap != null)
            {
                TempScreenBitmap.Dispose();
                TempScreenBitmap = null;
            }
        }

        /// <summary>
        /// Passes each attached file of the object, and of the members of a group, through map
        /// and keeps what map returns.
        /// </summary>
        private static void MapFiles(IObject obj, Func<string, string> map)
        {
            obj.LinkSound = map(obj.LinkSound);
            if (obj is CVideo)
            {
                ((CVideo)obj).VideoPath = map(((CVideo)obj).VideoPath);
            }
            else if (obj is CFlash)
            {
                ((CFlash)obj).FlashPath = map(((CFlash)obj).FlashPath);
            }
            else if (obj is CGif)
            {
                ((CGif)obj).GifPath = map(((CGif)obj).GifPath);
            }
            else if (obj is CDoc)
            {
                ((CDoc)obj).DocumentPath = map(((CDoc)obj).DocumentPath);
            }
            else if (obj is CGroup && ((CGroup)obj).GroupList != null)
            {
                foreach (IObject member in ((CGroup)obj).GroupList)
                {
                    MapFiles(member, map);
                }
            }
        }

        /// <summary>
        /// The file itself, or, when it is gone, the file of that name in the document's resource
        /// folder if it is there.
        /// </summary>
        private static string Attached(string file)
        {
            if (file == null || File.Exists(file))
            {
                return file;
            }
            string stored = CV.ProjectVar.ProjectAttachedPath + "\\.resource\\" + Path.GetFileName(file);
            return File.Exists(stored) ? stored : file;
        }

        /// <summary>
        /// Writes the picture, if any, as a PNG file (through a stream, which takes the file name
        /// as the program's other files do).
        /// </summary>
        private static void SavePicture(Bitmap picture, string file)
        {
            if (picture != null)
            {
                using (FileStream stream = File.Create(file))
                {
                    picture.Save(stream, ImageFormat.Png);
                }
            }
        }

        /// <summary>
        /// A copy of the picture in the file, which leaves the file free; null without the file.
        /// </summary>
        private static Bitmap LoadBitmap(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(file)))
            using (Bitmap picture = new Bitmap(stream))
            {
                return new Bitmap(picture);
            }
        }
    }
}
