using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The gallery of the fish-eye menu's "Shape" command: its local tab shows the folders of
    /// pictures, backgrounds and stamps (RuntimeVariable's ThumbnailPath, BackgroundPath and
    /// StampPath, with their subfolders) and the pictures, media and stored objects in the chosen
    /// folder. An item dragged onto the board is dropped there as a file, which the draw
    /// surface's drop code turns into an object (or, from the background folders, into the
    /// page's background); an object dragged from the board onto the gallery is stored in the
    /// chosen folder (DragDropShape). Only one is open at a time, through CV.s_frmArt, which
    /// closing clears.
    /// </summary>
    public class frmArt : Form
    {
        private static readonly string[] ImageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff", ".wmf" };
        private static readonly string[] MediaExtensions = { ".swf", ".flv", ".avi", ".mpg", ".mp4", ".wmv", ".asf", ".rmvb" };
        private const int ThumbnailSize = 64;

        private Panel pnl_header;
        private PictureBox pic_tabLocal;
        private PictureBox btn_close;
        private TreeView tv_folder;
        private ListView lv_item;
        private ImageList img_thumbnail;
        private TreeNode BackgroundRoot;
        private Point DragStart;

        public frmArt()
        {
            InitializeComponent();
            LoadFolders();
        }

        /// <summary>
        /// True while the chosen folder is a background folder: a picture dropped from it becomes
        /// the page's background instead of an object, and objects are not stored there.
        /// </summary>
        public bool IsBackgroundNode { get; set; }

        /// <summary>
        /// The folder whose items are listed, or null before one is chosen.
        /// </summary>
        public string CurrentFolder { get; private set; }

        /// <summary>
        /// What the draw surface makes of a dropped file, by its extension: a picture (CImage), a
        /// media file (CFlash for .swf/.flv, CVideo for the video types), a stored object (.dat,
        /// restored as it was stored), or nothing.
        /// </summary>
        public static MediaType ValidateMediaType(FileInfo file)
        {
            string ext = file.Extension.ToLower();
            if (Array.IndexOf(ImageExtensions, ext) >= 0)
            {
                return MediaType.Image;
            }
            if (Array.IndexOf(MediaExtensions, ext) >= 0)
            {
                return MediaType.Media;
            }
            return ext.Equals(".dat") ? MediaType.NXShape : MediaType.None;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            pic_tabLocal = new PictureBox();
            pic_tabLocal.Image = CV.LanguageVar.LanguageManager.GetObject("frmArt.tabLocal1") as Bitmap;
            pic_tabLocal.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_tabLocal.BackColor = Color.Transparent;
            pic_tabLocal.Location = new Point(4, 4);
            btn_close = new PictureBox();
            btn_close.Image = zhtw_frmArt.close0;
            btn_close.SizeMode = PictureBoxSizeMode.StretchImage;
            btn_close.BackColor = Color.Transparent;
            btn_close.Bounds = new Rectangle(300, 4, 28, 28);
            btn_close.Cursor = Cursors.Hand;
            btn_close.MouseEnter += delegate { btn_close.Image = zhtw_frmArt.close1; };
            btn_close.MouseLeave += delegate { btn_close.Image = zhtw_frmArt.close0; };
            btn_close.MouseDown += delegate { btn_close.Image = zhtw_frmArt.close2; };
            btn_close.Click += delegate { Close(); };

            // The header carries the title and moves the window.
            pnl_header = new Panel();
            pnl_header.Dock = DockStyle.Top;
            pnl_header.Height = 36;
            pnl_header.BackColor = CV.FontVar.cheader;
            pnl_header.BackgroundImage = zhtw_frmArt.header_top_center;
            pnl_header.BackgroundImageLayout = ImageLayout.Stretch;
            pnl_header.Controls.Add(btn_close);
            pnl_header.Controls.Add(pic_tabLocal);
            pnl_header.Paint += delegate(object sender, PaintEventArgs e)
            {
                e.Graphics.DrawString(Text, CV.FontVar.Arial18, Brushes.White, pic_tabLocal.Right + 4, 4);
            };
            pnl_header.MouseDown += delegate(object sender, MouseEventArgs e) { DragStart = e.Location; };
            pnl_header.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Location = new Point(Left + e.X - DragStart.X, Top + e.Y - DragStart.Y);
                }
            };

            tv_folder = new TreeView();
            tv_folder.Name = "tv_folder";
            tv_folder.Dock = DockStyle.Top;
            tv_folder.Height = 150;
            tv_folder.HideSelection = false;
            tv_folder.Font = CV.FontVar.ArtFont;
            tv_folder.AfterSelect += delegate(object sender, TreeViewEventArgs e) { ShowFolder(e.Node); };

            img_thumbnail = new ImageList();
            img_thumbnail.ColorDepth = ColorDepth.Depth32Bit;
            img_thumbnail.ImageSize = new Size(ThumbnailSize, ThumbnailSize);
            lv_item = new ListView();
            lv_item.Name = "lv_item";
            lv_item.Dock = DockStyle.Fill;
            lv_item.LargeImageList = img_thumbnail;
            lv_item.View = View.LargeIcon;
            lv_item.Font = CV.FontVar.ArtFont;
            lv_item.ItemDrag += delegate { DoDragDrop(GetDragData(), DragDropEffects.Copy); };

            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(332, 560);
            Controls.Add(lv_item);
            Controls.Add(tv_folder);
            Controls.Add(pnl_header);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmArt";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(Math.Max(0, Utilities.ScreenArea.Width - Width - 220), 60);
            Text = CV.LanguageVar.LanguageManager.GetString("frmArt.UnMountString");
            ResumeLayout(false);
        }

        /// <summary>
        /// One root for each gallery folder that exists, with its subfolders beneath it in name
        /// order; the first root is chosen.
        /// </summary>
        private void LoadFolders()
        {
            tv_folder.Nodes.Clear();
            foreach (string path in new string[] { CV.RuntimeVar.ThumbnailPath, CV.RuntimeVar.BackgroundPath, CV.RuntimeVar.StampPath })
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                if (dir.Exists)
                {
                    TreeNode node = AddFolder(tv_folder.Nodes, dir);
                    if (path == CV.RuntimeVar.BackgroundPath)
                    {
                        BackgroundRoot = node;
                    }
                }
            }
            if (tv_folder.Nodes.Count > 0)
            {
                tv_folder.SelectedNode = tv_folder.Nodes[0];
            }
        }

        private static TreeNode AddFolder(TreeNodeCollection nodes, DirectoryInfo dir)
        {
            TreeNode node = nodes.Add(dir.Name);
            node.Tag = dir.FullName;
            DirectoryInfo[] subs = dir.GetDirectories();
            Array.Sort(subs, new CDirectorySort());
            foreach (DirectoryInfo sub in subs)
            {
                AddFolder(node.Nodes, sub);
            }
            return node;
        }

        private void ShowFolder(TreeNode node)
        {
            TreeNode root = node;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            IsBackgroundNode = root == BackgroundRoot;
            ShowFolder((string)node.Tag);
        }

        /// <summary>
        /// Lists the folder's pictures, media and stored objects, in name order, each with its
        /// thumbnail.
        /// </summary>
        public void ShowFolder(string folder)
        {
            CurrentFolder = folder;
            lv_item.BeginUpdate();
            lv_item.Items.Clear();
            img_thumbnail.Images.Clear();
            FileInfo[] files = new DirectoryInfo(folder).GetFiles();
            Array.Sort(files, new CFileInfoSort());
            foreach (FileInfo file in files)
            {
                MediaType type = ValidateMediaType(file);
                if (type == MediaType.None)
                {
                    continue;
                }
                img_thumbnail.Images.Add(Thumbnail(file, type));
                ListViewItem item = lv_item.Items.Add(Path.GetFileNameWithoutExtension(file.Name), img_thumbnail.Images.Count - 1);
                item.Tag = file.FullName;
            }
            lv_item.EndUpdate();
        }

        /// <summary>
        /// The item's picture fitted into the thumbnail square: the picture itself, a stored
        /// object as it draws, and otherwise (media, or a file that cannot be read) a tile with
        /// the file's extension.
        /// </summary>
        private static Bitmap Thumbnail(FileInfo file, MediaType type)
        {
            Bitmap thumbnail = new Bitmap(ThumbnailSize, ThumbnailSize);
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                Image picture = null;
                try
                {
                    if (type == MediaType.Image)
                    {
                        using (FileStream stream = file.OpenRead())
                        using (Image image = Image.FromStream(stream))
                        {
                            picture = new Bitmap(image);
                        }
                    }
                    else if (type == MediaType.NXShape)
                    {
                        picture = ObneVexCore.ObjectToBitmap(ObneVexCore.RestoreObject_From_File(file.FullName, true, null), false);
                    }
                }
                catch (Exception)
                {
                    picture = null;
                }
                if (picture != null)
                {
                    float scale = Math.Min(1f, Math.Min((float)ThumbnailSize / picture.Width, (float)ThumbnailSize / picture.Height));
                    float w = picture.Width * scale, h = picture.Height * scale;
                    g.DrawImage(picture, (ThumbnailSize - w) / 2, (ThumbnailSize - h) / 2, w, h);
                    picture.Dispose();
                }
                else
                {
                    g.Clear(CV.FontVar.c230);
                    g.DrawRectangle(CV.FontVar.p153, 0, 0, ThumbnailSize - 1, ThumbnailSize - 1);
                    TextRenderer.DrawText(g, file.Extension.ToUpper(), CV.FontVar.QuickItemFont, new Rectangle(0, 0, ThumbnailSize, ThumbnailSize), Color.Black);
                }
            }
            return thumbnail;
        }

        /// <summary>
        /// The chosen items as the file list a drop onto the board takes (DataFormats.FileDrop).
        /// </summary>
        public DataObject GetDragData()
        {
            List<string> files = new List<string>();
            foreach (ListViewItem item in lv_item.SelectedItems)
            {
                files.Add((string)item.Tag);
            }
            return new DataObject(DataFormats.FileDrop, files.ToArray());
        }

        /// <summary>
        /// Stores an object dragged from the board onto the gallery as a .dat file in the chosen
        /// folder (the pictures folder when none is chosen), from which a drop onto the board
        /// restores it, and lists the folder again.
        /// </summary>
        public void DragDropShape(IObject obj)
        {
            string folder = CurrentFolder ?? CV.RuntimeVar.ThumbnailPath;
            Directory.CreateDirectory(folder);
            ObneVexCore.SerializeObject_To_File(obj, Path.Combine(folder, Utilities.NewGuid() + ".dat"), true);
            ShowFolder(folder);
        }

        /// <summary>
        /// Raised by Mono when the menu lets go of the panel (desktop mode); see XShape.KeepOnRoot.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            XShape.KeepOnRoot(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Owner = null;
            CV.s_frmArt = null;
            img_thumbnail.Dispose();
        }
    }
}
