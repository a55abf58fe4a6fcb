/*
 * Runs as a tiny hidden host window that starts the application's menu forms and then accepts file
 * paths sent by other processes. The constructor registers the form in CV and shows the splash
 * screen. When the form is first shown, StartUp creates the fish-eye, right, optional left and
 * status menus, passes the startup arguments to the fish-eye menu and hides itself. After that,
 * WM_COPYDATA messages are read as ANSI strings, and any that name an existing .myb or .nxb file
 * are handed to the fish-eye menu's InitPage. Display changes are forwarded so the fish-eye menu
 * can resize its drawing surface.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZenraNor
{
    public class frmPenService : Form
    {
        const int TIMEOUT_SECOND = 10;
        public string[] Arguments;
        private System.ComponentModel.IContainer components;

        public frmPenService(string[] args)
        {
            CV.s_frmPenService = this;
            InitializeComponent();
            Arguments = args;
            csInit();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void csInit()
        {
            //顯示初始畫面
            CV.s_frmSplashScreen = new frmSplashScreen();
            CV.s_frmSplashScreen.Owner = this;
            CV.s_frmSplashScreen.Show();
        }

        public void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            CV.s_frmFishEyeMenu.ResizeDrawSurface();
        }

        private void StartUp()  //啟動流程
        {
            if (!CV.ProjectVar.IsLoadProject)
            {
                // Set before Ready, whose ButtonBaseClick of the start tool is ignored while the
                // project is not loaded.
                CV.ProjectVar.IsLoadProject = true;

                CV.s_frmFishEyeMenu = new frmFishEyeMenu();
                CV.s_frmFishEyeRightMenu = new frmFishEyeRightMenu();
                
                //<remarks>如果沒有開啟IRS功能，就不用載入左側選單。</remarks>
                if (CV.ProjectVar.UsingIRSFunc)
                {
                    CV.s_frmFishEyeLeftMenu = new frmFishEyeLeftMenu();
                }
                CV.s_frmStatusMenu = new frmStatusMenu();
                // Ready receives the original command-line arguments; file paths that arrive later
                // come through ReceiveFile instead.
                CV.s_frmFishEyeMenu.Ready(Arguments);

                //執行重新加入Owner的動作, 使splash視窗永遠位於最上層.
                CV.s_frmSplashScreen.Owner = CV.s_frmFishEyeMenu;
                CV.s_frmSplashScreen.Hide();
                CV.s_frmSplashScreen.Show();

                CV.ProjectVar.IsLoadProject = true;
                Hide();
            }
            else
            {
                // If a project is already loaded when this form is shown, the form closes instead
                // of building the menus again.
                Close();
            }
        }

        private void ReceiveFile(string msg)
        {
            // Messages that arrive before StartUp sets IsLoadProject are dropped.
            if (!CV.ProjectVar.IsLoadProject) return;
            if (msg == null || msg.Length == 0) return;
            // Any exception while parsing or checking the path is swallowed, so a bad message is
            // silently ignored.
            try
            {
                // The byte count can include a terminating NUL: "a.myb" followed by NUL has it at
                // index 5 and is cut to "a.myb".
                int p = msg.IndexOf('\0');
                if (p > 1)
                {
                    msg = msg.Substring(0, p);
                }
                msg = msg.Trim();
                if (System.IO.File.Exists(msg))
                {
                    // The extension is lowercased, so .MYB and .NXB also match, and both types are
                    // opened the same way.
                    string ext = System.IO.Path.GetExtension(msg).ToLower();
                    if (ext.Equals(".myb"))
                    {
                        CV.s_frmFishEyeMenu.InitPage(new string[] { msg });
                    }

                    if (ext.Equals(".nxb"))
                    {
                        CV.s_frmFishEyeMenu.InitPage(new string[] { msg });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StartUp();
        }

        protected override void WndProc(ref Message msg)
        {
            const int WM_COPYDATA = 0x004A;

            if (msg.Msg == WM_COPYDATA)
            {
                // LParam points to the sender's COPYDATASTRUCT, and cbData bytes starting at
                // lpData are read as ANSI text.
                API.COPYDATASTRUCT cds = (API.COPYDATASTRUCT)(Marshal.PtrToStructure(msg.LParam, typeof(API.COPYDATASTRUCT)));
                string recvMsg = Marshal.PtrToStringAnsi(cds.lpData, cds.cbData);
                ReceiveFile(recvMsg);
            }
            // Every message, including WM_COPYDATA, still goes on to the default handler.
            base.WndProc(ref msg);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A 5x5 borderless topmost form at (-50,-50) stays out of the way while still appearing in
        /// the taskbar.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPenService));
            this.SuspendLayout();
            // 
            // frmPenService
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(5, 5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(-50, -50);
            this.Name = "frmPenService";
            this.ShowIcon = false;
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ZenraNorService";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
    }
}
