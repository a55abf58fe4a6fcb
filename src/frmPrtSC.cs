/*
 * Keeps a gallery of screen captures: Capture grabs an image, shows it full size in the picture
 * box and appends a thumbnail to the left panel as the only active one. PageUp, PageDown and a
 * left click on a thumbnail move that active mark and show the bitmap the thumbnail keeps in its
 * Tag. Save asks for a file name and writes every captured bitmap as a numbered PNG into a folder
 * named after that file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    public class ObneVexEvent
    {
    }

    public class frmPrtSC : Form
    {

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.SplitContainer splitContainer1;
        private ThumbnailFlowLayoutPanel thumbnailFlowLayoutPanel1;
        private PictureBox pictureBox1;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.thumbnailFlowLayoutPanel1 = new ThumbnailFlowLayoutPanel();

            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();


            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.thumbnailFlowLayoutPanel1);
      
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pictureBox1);
            this.splitContainer1.Size = new System.Drawing.Size(691, 448);
            this.splitContainer1.SplitterDistance = 116;
            this.splitContainer1.TabIndex = 20;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(571, 448);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 20;
            this.pictureBox1.TabStop = false;

            this.thumbnailFlowLayoutPanel1.AllowDrop = true;
            this.thumbnailFlowLayoutPanel1.AutoScroll = true;
            this.thumbnailFlowLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.thumbnailFlowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.thumbnailFlowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.thumbnailFlowLayoutPanel1.Name = "thumbnailFlowLayoutPanel1";
            this.thumbnailFlowLayoutPanel1.Size = new System.Drawing.Size(116, 448);
            this.thumbnailFlowLayoutPanel1.TabIndex = 18;
            // 
            // frmPrtSC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(691, 448);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmPrtSC";
            StartPosition = FormStartPosition.Manual;
            this.Text = "frmPrtSC";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        
        public frmPrtSC()
        {
            InitializeComponent();
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Reapplies the 116-pixel thumbnail column once the maximized form is shown, so a
            // resize after InitializeComponent does not leave a different width.
            splitContainer1.SplitterDistance = 116;
        }
        public void Save()
        {
            string destFileName = null;
            SaveFileDialog sd = new SaveFileDialog();
            sd.Filter = "Image File (*.png)|*.png";
            // The default name is a fixed prefix plus year, month, day, an underscore, then hour
            // and minute.
            sd.FileName = sd.FileName = "雙螢幕擷圖" + DateTime.Now.ToString("yyyyMMdd_hhmm") + ".png";
            sd.RestoreDirectory = true;
            sd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            // The dialog is owned by CV.s_frmFishEyeMenu; on cancel destFileName stays null and
            // nothing is written.
            if (sd.ShowDialog(CV.s_frmFishEyeMenu) == DialogResult.OK)
                destFileName = sd.FileName;

            if (destFileName != null && destFileName.Length > 0)
            {
                // Any failure ends the loop and is reported; files saved before it remain on disk.
                try
                {
                    // Choosing D:\out\pic.png gives the folder D:\out\pic, and the files inside it
                    // are named pic(01).png, pic(02).png and so on.
                    string dirpath = System.IO.Path.GetDirectoryName(destFileName) + @"\" + System.IO.Path.GetFileNameWithoutExtension(destFileName);
                    if (!System.IO.Directory.Exists(dirpath))
                        System.IO.Directory.CreateDirectory(dirpath);

                    int i = 1;
                    // Files are numbered in panel order, which is capture order because Capture
                    // appends each thumbnail.
                    foreach (ImageViewer imageViewer in thumbnailFlowLayoutPanel1.Controls)
                    {
                        // Pads to two digits: i = 3 gives "03", i = 12 gives "12", and from 100 on
                        // the number has three digits.
                        string n = (i < 10) ? "0" + i : i.ToString();
                        string fullpath = dirpath + @"\" + System.IO.Path.GetFileNameWithoutExtension(destFileName) + @"(" + n + ")" + ".png";
                        // Tag holds the full-size capture, not the 92 by 92 thumbnail.
                        Bitmap bitmap = imageViewer.Tag as Bitmap;
                        bitmap.Save(@fullpath, System.Drawing.Imaging.ImageFormat.Png);
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        public void Capture()
        {
            // Clears every existing active mark so the new thumbnail is the only active one.
            foreach (ImageViewer viewer in thumbnailFlowLayoutPanel1.Controls)
            {
                if (viewer.IsActive)
                {
                    viewer.IsActive = false;
                }
            }
            
            // Count rises once per capture and names the viewer's MediaFile "1.png", "2.png" and
            // so on; no file is written here.
            Count++;
            Bitmap bm = Utilities.CaptureWindow(true);
            pictureBox1.Image = bm;

            #region >>> imageViewer

            ImageViewer imageViewer = new ImageViewer();
            imageViewer.MediaType = MediaType.Image;
            imageViewer.MediaFile = new System.IO.FileInfo(Count + ".png");
            imageViewer.Dock = DockStyle.Bottom;
            imageViewer.Border = true;
            // The thumbnail gets a clone, while the picture box and Tag share the original bm.
            imageViewer.LoadImage(bm.Clone() as Bitmap, 92, 92, true);
            imageViewer.Tag = bm;
            imageViewer.Width = 92;
            imageViewer.Height = 112;
            imageViewer.IsActive = true;
            imageViewer.MouseDown += new MouseEventHandler(imageViewer_MouseDown);
            thumbnailFlowLayoutPanel1.Controls.Add(imageViewer);
            #endregion
        }
        public void PageUp()
        {
            ImageViewer imageViewer1 = null;
            for (int i = 0; i < thumbnailFlowLayoutPanel1.Controls.Count; i++)
            {
                ImageViewer imageViewer = thumbnailFlowLayoutPanel1.Controls[i] as ImageViewer;
                // The first thumbnail has no predecessor, so there imageViewer1 stays null and the
                // display is left unchanged.
                if (imageViewer.IsActive && i != 0)
                {
                    imageViewer.IsActive = false;
                    imageViewer1 = thumbnailFlowLayoutPanel1.Controls[i - 1] as ImageViewer;
                    imageViewer1.IsActive = true;
                    break;
                }
            }
            if (imageViewer1 != null)
            {
                // Scrolls the newly active thumbnail into view, then shows its full bitmap.
                thumbnailFlowLayoutPanel1.ScrollControlIntoView(imageViewer1);
                pictureBox1.Image = imageViewer1.Tag as Bitmap;
            }
        }
        public void PageDown()
        {
            ImageViewer imageViewer1 = null;
            for (int i = 0; i < thumbnailFlowLayoutPanel1.Controls.Count; i++)
            {
                ImageViewer imageViewer = thumbnailFlowLayoutPanel1.Controls[i] as ImageViewer;
                // Mirror of PageUp: the last thumbnail has no successor, so nothing moves from it.
                if (imageViewer.IsActive && i != thumbnailFlowLayoutPanel1.Controls.Count - 1)
                {
                    imageViewer.IsActive = false;
                    imageViewer1 = thumbnailFlowLayoutPanel1.Controls[i + 1] as ImageViewer;
                    imageViewer1.IsActive = true;
                    break;
                }
            }
            if (imageViewer1 != null)
            {
                thumbnailFlowLayoutPanel1.ScrollControlIntoView(imageViewer1);
                pictureBox1.Image = imageViewer1.Tag as Bitmap;
            }
        }
        public void imageViewer_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)//单击鼠标左键
            {
                ImageViewer imageViewer = (ImageViewer)sender;
                pictureBox1.Image = imageViewer.Tag as Bitmap;
                // Deactivates every sibling in the panel before marking the clicked one, keeping a
                // single active thumbnail; other buttons are ignored.
                foreach (ImageViewer iv in imageViewer.Parent.Controls)
                {
                    if (iv.IsActive)
                    {
                        iv.IsActive = false;
                    }
                }
                imageViewer.IsActive = true;
            }
        }

        /// <summary>
        /// Number of captures taken so far.
        /// </summary>
        private int Count;
    }

}
