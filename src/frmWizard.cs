using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using ZenraNor.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The wizard of the fish-eye menu's "Wizard" and "Printer" commands: a service tab (about us,
    /// the recording settings, the program's language and the import of a PowerPoint file as
    /// pages) and a printer tab (printing the document's boards and saving them as PNG pictures).
    /// Only one is open at a time, through CV.s_frmWizard, which closing clears.
    /// </summary>
    public class frmWizard : Form
    {
        public enum TabCategorys
        {
            Service,
            Printer
        }

        private TabCategorys m_TabMode = TabCategorys.Service;
        private Label tab_service;
        private Label tab_printer;
        private Label tab_close;
        private Panel pnl_service;
        private Panel pnl_printer;
        private Panel pnl_page;
        private uiAbout ui_about;
        private uiSettingRecorder ui_recorder;
        private Panel pnl_language;
        private ListBox lst_language;

        public frmWizard()
        {
            InitializeComponent();
            TabMode = TabCategorys.Service;
        }

        private static string GetString(string name)
        {
            return CV.LanguageVar.LanguageManager.GetString(name);
        }

        private static Bitmap GetBitmap(string name)
        {
            return CV.LanguageVar.LanguageManager.GetObject(name) as Bitmap;
        }

        /// <summary>
        /// The tab shown: setting it shows that tab's panel and gives both tab pictures their
        /// active (1) or inactive (0) face.
        /// </summary>
        public TabCategorys TabMode
        {
            get { return m_TabMode; }
            set
            {
                m_TabMode = value;
                bool service = value == TabCategorys.Service;
                pnl_service.Visible = service;
                pnl_printer.Visible = !service;
                SetTab(tab_service, "frmWizard_tab_service", service);
                SetTab(tab_printer, "frmWizard_tab_printer", !service);
            }
        }

        private static void SetTab(Label tab, string image, bool active)
        {
            tab.Image = GetBitmap(image + (active ? "1" : "0"));
            tab.BackColor = active ? Color.White : CV.FontVar.cheader;
            tab.ForeColor = active ? CV.FontVar.cheader : Color.White;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            tab_service = NewTab(GetString("frmFishEyeMenu.btn_wizard"), 0, delegate { TabMode = TabCategorys.Service; });
            tab_printer = NewTab(GetString("frmFishEyeMenu.btn_printer"), 150, delegate { TabMode = TabCategorys.Printer; });
            tab_close = NewTab("X", 900, delegate { Close(); });
            tab_close.Width = 60;
            tab_close.Image = GetBitmap("frmWizard_tab_close0");
            tab_close.MouseEnter += delegate { tab_close.Image = GetBitmap("frmWizard_tab_close1"); };
            tab_close.MouseLeave += delegate { tab_close.Image = GetBitmap("frmWizard_tab_close0"); };

            // The service tab: its pages on the right, the buttons that choose them on the left.
            pnl_page = new Panel();
            pnl_page.Bounds = new Rectangle(190, 0, 770, 490);
            ui_about = new uiAbout();
            ui_recorder = new uiSettingRecorder();
            pnl_language = new Panel();
            pnl_language.BackColor = Color.White;
            pnl_language.BackgroundImage = zhtw_frmWizard.bkline;
            pnl_language.BackgroundImageLayout = ImageLayout.Stretch;
            PictureBox pic_language = new PictureBox();
            pic_language.Image = zhtw_frmWizard.tab_settinglang;
            pic_language.SizeMode = PictureBoxSizeMode.AutoSize;
            pic_language.Location = new Point(40, 20);
            pic_language.BackColor = Color.Transparent;
            lst_language = new ListBox();
            lst_language.Bounds = new Rectangle(40, 80, 400, 240);
            lst_language.Font = new Font("Arial", 12f);
            lst_language.Items.AddRange(CV.LanguageVar.nameList.ToArray());
            lst_language.SelectedIndex = CV.LanguageVar.langList.IndexOf(CV.LanguageVar.Language);
            lst_language.DoubleClick += delegate { AskLanguage(); };
            pnl_language.Controls.Add(lst_language);
            pnl_language.Controls.Add(pic_language);
            foreach (Control page in new Control[] { ui_about, ui_recorder, pnl_language })
            {
                page.Dock = DockStyle.Fill;
                page.Visible = page == ui_about;
                pnl_page.Controls.Add(page);
            }

            pnl_service = NewPanel();
            pnl_service.Controls.Add(pnl_page);
            pnl_service.Controls.Add(NewButton(GetBitmap("frmWizard_tab_aboutus0"), "", 10, 10, delegate { ShowPage(ui_about); }));
            pnl_service.Controls.Add(NewButton(GetBitmap("frmWizard_tab_settingmedia0"), GetString("frmWizard.btn_recorder"), 10, 100, delegate { ShowPage(ui_recorder); }));
            pnl_service.Controls.Add(NewButton(zhtw_frmWizard.tab_settinglang, GetString("uiSetting.ChangeLanguageDialog"), 10, 190, delegate { ShowPage(pnl_language); }));
            pnl_service.Controls.Add(NewButton(zhtw_frmWizard.PowerPoint, GetString("frmDrawSurfaceBase.ImportPPT"), 10, 280, delegate { ImportPowerPoint(); }));

            pnl_printer = NewPanel();
            pnl_printer.Controls.Add(NewButton(zhtw_frmWizard.btn_print, GetString("frmWizard.btn_exprinter"), 40, 40, delegate { Print(); }));
            pnl_printer.Controls.Add(NewButton(zhtw_frmWizard.btn_png, GetString("frmWizard.btn_expng"), 240, 40, delegate { ExportPng(); }));

            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            BackgroundImage = zhtw_frmWizard.bk;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(960, 530);
            Controls.AddRange(new Control[] { pnl_service, pnl_printer, tab_service, tab_printer, tab_close });
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmWizard";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = GetString("frmFishEyeMenu.btn_wizard");
            ResumeLayout(false);
        }

        /// <summary>
        /// A tab of the header: its picture with its caption over it.
        /// </summary>
        private Label NewTab(string text, int left, EventHandler click)
        {
            Label tab = new Label();
            tab.Bounds = new Rectangle(left, 0, 150, 40);
            tab.BackColor = CV.FontVar.cheader;
            tab.ForeColor = Color.White;
            tab.Font = new Font("Arial", 12f, FontStyle.Bold);
            tab.TextAlign = ContentAlignment.MiddleCenter;
            tab.Text = text;
            tab.Cursor = Cursors.Hand;
            tab.Click += click;
            return tab;
        }

        private Panel NewPanel()
        {
            Panel panel = new Panel();
            panel.Bounds = new Rectangle(0, 40, 960, 490);
            panel.BackColor = Color.Transparent;
            return panel;
        }

        private static MyImageButton NewButton(Bitmap picture, string text, int left, int top, EventHandler click)
        {
            MyImageButton button = new MyImageButton();
            button._Picture = picture;
            button._Text = text;
            button.Bounds = new Rectangle(left, top, 170, 80);
            button.Cursor = Cursors.Hand;
            button._doClick += click;
            return button;
        }

        private void ShowPage(Control page)
        {
            foreach (Control c in pnl_page.Controls)
            {
                c.Visible = c == page;
            }
        }

        /// <summary>
        /// Saves the language chosen in the list. The new language takes effect at the next start,
        /// so the user is asked whether to restart the program now.
        /// </summary>
        private void AskLanguage()
        {
            if (lst_language.SelectedIndex < 0)
            {
                return;
            }
            CV.RuntimeVar.SaveLanguage(CV.LanguageVar.langList[lst_language.SelectedIndex]);
            if (MessageBox.Show(this, GetString("uiSetting.ChangeLanguageInfo"), GetString("uiSetting.ChangeLanguageDialog"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Application.Restart();
            }
        }

        private void ImportPowerPoint()
        {
            if (!CV.RuntimeVar.InstallPPT)
            {
                MessageBox.Show(this, GetString("uiServiceCenter.officeNotInstall"), Text);
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "PowerPoint (*.ppt;*.pptx)|*.ppt;*.pptx";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                ImportPowerPoint(new FileInfo(dialog.FileName));
            }
        }

        /// <summary>
        /// Adds the slides of a presentation to the document as new pages, each with the slide as
        /// its background and the slide's objects on it: frmImportPPT does the work and closes
        /// itself when it is done.
        /// </summary>
        public void ImportPowerPoint(FileInfo file)
        {
            CV.s_frmImportPPT = new frmImportPPT(file);
            CV.s_frmImportPPT.TopMost = true;
            try
            {
                CV.s_frmImportPPT.ShowDialog(this);
            }
            finally
            {
                CV.s_frmImportPPT.Dispose();
                CV.s_frmImportPPT = null;
            }
        }

        /// <summary>
        /// Every board of the document as CBoard.PrintBoard draws it, in page order.
        /// </summary>
        private static List<Bitmap> BoardPictures()
        {
            List<Bitmap> pictures = new List<Bitmap>();
            foreach (CBoard board in CV.DrawVar.BoardList)
            {
                pictures.Add(board.PrintBoard(CV.s_frmDrawSurface, false, false));
            }
            return pictures;
        }

        /// <summary>
        /// A document that prints every board, one to a page, fitted into the margins and centred.
        /// The board pictures are taken when printing begins and disposed when it ends.
        /// </summary>
        public PrintDocument CreatePrintDocument()
        {
            PrintDocument document = new PrintDocument();
            document.DocumentName = Text;
            List<Bitmap> pictures = new List<Bitmap>();
            int page = 0;
            document.BeginPrint += delegate
            {
                page = 0;
                pictures = BoardPictures();
            };
            document.PrintPage += delegate(object sender, PrintPageEventArgs e)
            {
                Bitmap picture = pictures[page];
                Rectangle margin = e.MarginBounds;
                float scale = Math.Min((float)margin.Width / picture.Width, (float)margin.Height / picture.Height);
                SizeF size = new SizeF(picture.Width * scale, picture.Height * scale);
                e.Graphics.DrawImage(picture, margin.X + (margin.Width - size.Width) / 2, margin.Y + (margin.Height - size.Height) / 2, size.Width, size.Height);
                page++;
                e.HasMorePages = page < pictures.Count;
            };
            document.EndPrint += delegate
            {
                foreach (Bitmap picture in pictures)
                {
                    picture.Dispose();
                }
                pictures.Clear();
            };
            return document;
        }

        private void Print()
        {
            PrintDialog dialog = new PrintDialog();
            dialog.Document = CreatePrintDocument();
            dialog.UseEXDialog = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                dialog.Document.Print();
            }
        }

        /// <summary>
        /// Asks for the folder through the program's own folder browser (CFolderDialog). Mono has
        /// no shell folder browser behind it (it throws NotImplementedException), so there the
        /// Windows Forms folder dialog asks instead.
        /// </summary>
        private void ExportPng()
        {
            string description = GetString("frmWizard.btn_expng");
            string folder;
            try
            {
                CFolderDialog dialog = new CFolderDialog();
                folder = dialog.DisplayDialog(description) == DialogResult.OK ? dialog.Path : null;
            }
            catch (NotImplementedException)
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                dialog.Description = description;
                folder = dialog.ShowDialog(this) == DialogResult.OK ? dialog.SelectedPath : null;
            }
            if (folder != null)
            {
                ExportPng(folder);
            }
        }

        /// <summary>
        /// Saves every board as a PNG picture in the folder: Page01.png, Page02.png ... in page
        /// order.
        /// </summary>
        public void ExportPng(string folder)
        {
            List<Bitmap> pictures = BoardPictures();
            for (int i = 0; i < pictures.Count; i++)
            {
                pictures[i].Save(Path.Combine(folder, "Page" + (i + 1).ToString("00") + ".png"), System.Drawing.Imaging.ImageFormat.Png);
                pictures[i].Dispose();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Owner = null;
            CV.s_frmWizard = null;
        }
    }
}
