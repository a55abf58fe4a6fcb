/*
 * Shows a recording-settings panel whose sound and video quality lists, frame-rate box, custom
 * check box and four codec radio buttons mirror the shared CV.RuntimeVar values. The constructor
 * builds the controls, then csInit localizes them, adjusts positions per language and copies the
 * runtime values into them while the init flag keeps the combo and radio handlers idle. After
 * that, each user change writes back into CV.RuntimeVar and calls SaveScreenRecord, which rewrites
 * the frame rate and container type in ScreenRecord.xml under the application folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Xml;


namespace ZenraNor
{
    public class uiSettingRecorder : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox RecordSetting;
        private System.Windows.Forms.ComboBox cmo_VideoQuility;
        private System.Windows.Forms.ComboBox cmo_SoundQuility;
        private System.Windows.Forms.TextBox txt_VideoFPS;
        private System.Windows.Forms.CheckBox chk_custom;
        private System.Windows.Forms.RadioButton rdoFLV;
        private System.Windows.Forms.RadioButton rdoMSVideo;
        private MyMenuButton btn_default;
        /// <summary>
        /// Loaded from disk on the first save and reused afterwards, so later saves edit the same
        /// in-memory document.
        /// </summary>
        private System.Xml.XmlDocument ScreenRecordXml ;
        
        private System.Windows.Forms.RadioButton rdoX264;
        private System.Windows.Forms.RadioButton rdoXVID;

        /// <summary>
        /// True until csInit has copied the runtime values into the controls; the combo and radio
        /// handlers return early while it is set, so filling the controls does not write the values
        /// straight back.
        /// </summary>
        private bool init = true;
                
        public uiSettingRecorder()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Any exception from csInit is swallowed here. If it happens before the last step,
            // init stays true and the combo and radio handlers remain inactive.
            try
            { 
            //用Try Cath 的用處是在debub模式下不直接關閉程式以進行偵錯
                csInit();
            }
            catch
            { 
            
            }
          
        }



        private void csInit()//初始化
        {
            SetLanguage();

            // Chinese layouts move both lists 11 pixels left; every other language keeps their
            // position but switches them to Arial at the same size.
            if (CV.LanguageVar.Language.Equals("zh-TW") || CV.LanguageVar.Language.Equals("zh-CN"))
            {
                this.cmo_SoundQuility.Left -= 11;
                this.cmo_VideoQuility.Left -= 11;

            }
            else
            {
                cmo_SoundQuility.Font = new System.Drawing.Font("Arial", cmo_SoundQuility.Font.Size);
                cmo_VideoQuility.Font = new System.Drawing.Font("Arial", cmo_VideoQuility.Font.Size);
            }

            if (CV.LanguageVar.Language.Equals("fr-FR"))
            {
                this.txt_VideoFPS.Left = 300;
            }
            else if (CV.LanguageVar.Language.Equals("de-DE"))
            {
                this.txt_VideoFPS.Left = 310;
            }
            else if (CV.LanguageVar.Language.Equals("it-IT"))
            {
                this.txt_VideoFPS.Left = 300;
            }
            else if (CV.LanguageVar.Language.Equals("es-ES"))
            {
                this.txt_VideoFPS.Left = 300;
            }
            else if (CV.LanguageVar.Language.Equals("pt-PT"))
            {
                this.txt_VideoFPS.Left = 300;
            }
            else if (CV.LanguageVar.Language.Equals("uk-UA"))
            {
                this.txt_VideoFPS.Left = 300;
            }

            // The enum values are cast straight to list positions, so their order must match the
            // item order set in SetLanguage (sound: low, medium, high, none; video: low, medium,
            // high).
            this.cmo_SoundQuility.SelectedIndex = (int)CV.RuntimeVar.SoundQuility;
            this.cmo_VideoQuility.SelectedIndex = (int)CV.RuntimeVar.VideoQuility;
            // The text box handler has no init check, so this assignment can already clamp the
            // value and save the file.
            this.txt_VideoFPS.Text = CV.RuntimeVar.VideoFPS.ToString();
            this.chk_custom.Checked = CV.RuntimeVar.VideoCustom;

            // Each button is compared on its own, so the one matching VideoType ends up checked
            // and the others unchecked.
            this.rdoMSVideo.Checked = CV.RuntimeVar.VideoType == RuntimeVariable.VideoTypeFlag.MSVideo;
            this.rdoXVID.Checked = CV.RuntimeVar.VideoType == RuntimeVariable.VideoTypeFlag.XVID;
            this.rdoX264.Checked = CV.RuntimeVar.VideoType == RuntimeVariable.VideoTypeFlag.X264;
            this.rdoFLV.Checked = CV.RuntimeVar.VideoType == RuntimeVariable.VideoTypeFlag.FLV;



            init = false;
        }


        private void SetLanguage()
        {
            RecordSetting.Image = (Image)(System.Drawing.Bitmap)CV.LanguageVar.LanguageManager.GetObject("frmWizard_RecordSetting");
            this.btn_default._一般 = (System.Drawing.Bitmap)CV.LanguageVar.LanguageManager.GetObject("frmWizard_btn_default0");
            this.btn_default._按下 = (System.Drawing.Bitmap)CV.LanguageVar.LanguageManager.GetObject("frmWizard_btn_default1");
            this.btn_default._移上 = (System.Drawing.Bitmap)CV.LanguageVar.LanguageManager.GetObject("frmWizard_btn_default2");

            // Items are replaced by index rather than added, which relies on the designer having
            // created exactly four sound entries and three video entries.
            this.cmo_SoundQuility.Items[0] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.SoundQuility_Low");
            this.cmo_SoundQuility.Items[1] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.SoundQuility_Medium");
            this.cmo_SoundQuility.Items[2] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.SoundQuility_High");
            this.cmo_SoundQuility.Items[3] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.SoundQuility_None");

            this.cmo_VideoQuility.Items[0] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.VideoQuility_Low");
            this.cmo_VideoQuility.Items[1] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.VideoQuility_Medium");
            this.cmo_VideoQuility.Items[2] = CV.LanguageVar.LanguageManager.GetString("frmFishEyeSubMenu.VideoQuility_High");
        }



        private void txt_VideoFPS_TextChanged(object sender, System.EventArgs e)
        {
            int intVal = 0;

            // Text that fails to parse counts as 0 and is replaced by 3; values above 30 become
            // 30. For example, "abc" is stored as 3 and "45" as 30.
            try
            {
                intVal = Convert.ToInt32(txt_VideoFPS.Text);
            }
            catch
            {
                intVal = 0;
            }

            if (intVal == 0)
            {
                intVal = 3;
                // Setting Text raises TextChanged again, so the handler re-enters with the
                // corrected value and saves before this outer call saves a second time.
                txt_VideoFPS.Text = "3";
            }

            if (intVal > 30)
            {
                intVal = 30;
                txt_VideoFPS.Text = "30";

            }

            CV.RuntimeVar.VideoFPS = intVal;
            SaveScreenRecord();

        }

        private void chk_custom_CheckedChanged(object sender, System.EventArgs e)
        {
            txt_VideoFPS.Enabled = chk_custom.Checked;

            CV.RuntimeVar.VideoCustom = chk_custom.Checked;
            // The stored rate comes straight from the text box, which the TextChanged handler has
            // already corrected to a number.
            CV.RuntimeVar.VideoFPS = Convert.ToInt32(txt_VideoFPS.Text);

            if (chk_custom.Checked == false)
            {
                // When custom is turned off, the text box handler runs again to clamp and store
                // the rate and to save; otherwise the file is saved directly.
                txt_VideoFPS_TextChanged(null, null);
            }
            else
            {
                SaveScreenRecord();
            }
        }

        private void rdoAVI_Click(object sender, System.EventArgs e)
        {
            if (init == true)
            {

                return;
            }
            // The Tag strings FLV, X264, XVID and MSVideo are parsed case-sensitively, so each Tag
            // must match an enum name exactly.
            string strer = ((RadioButton)sender).Tag.ToString();
            CV.RuntimeVar.VideoType = (RuntimeVariable.VideoTypeFlag)Enum.Parse(typeof(RuntimeVariable.VideoTypeFlag),
                strer, false);

            SaveScreenRecord();

        }

        private void cmo_SoundQuility_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (init == true)
            {
                return;
            }

            // The video list is wired to this same handler, so both qualities are read back
            // whichever list changed.
            CV.RuntimeVar.SoundQuility = (RuntimeVariable.SoundQuilityFlag)cmo_SoundQuility.SelectedIndex;
            CV.RuntimeVar.VideoQuility = (RuntimeVariable.VideoQuilityFlag)cmo_VideoQuility.SelectedIndex;

            SaveScreenRecord();
        }




        private void btn_default__doClick(object sender, System.EventArgs e)
        {
            // Each assignment below can raise its own change handler and save. Checking radio
            // buttons from code does not raise Click, so the codec is stored explicitly
            // afterwards.
            this.cmo_SoundQuility.SelectedIndex = 1;
            this.cmo_VideoQuility.SelectedIndex = 1;

            this.txt_VideoFPS.Text = "5";
            this.chk_custom.Checked = false;
            this.rdoMSVideo.Checked = false;
            this.rdoXVID.Checked = false;
            this.rdoX264.Checked = true;
            this.rdoFLV.Checked = false;

            CV.RuntimeVar.VideoType = (RuntimeVariable.VideoTypeFlag)Enum.Parse(typeof(RuntimeVariable.VideoTypeFlag),
            this.rdoX264.Tag.ToString(), false);
            SaveScreenRecord();
        }



        private void SaveScreenRecord()//將畫面截取設定儲存到SCREENRECORD.XML
        {
            #region 將畫面截取設定儲存到SCREENRECORD.XML

            // The document is loaded outside the try, so a missing or unreadable file throws to
            // the caller instead of being ignored.
            string configPath = Application.StartupPath + "\\ScreenRecord\\ScreenRecord.xml";

            if (ScreenRecordXml == null)
            {
                ScreenRecordXml = new XmlDocument();
                ScreenRecordXml.Load(configPath);
            }

            try
            {
                System.Xml.XmlNode nodeFPS, nodeVT;
                // If either node is missing, SelectSingleNode returns null and the InnerText
                // assignment throws; the empty catch then skips the save.
                nodeFPS = ScreenRecordXml.SelectSingleNode("//QuanoRex//Settings//FrameRate");
                nodeVT = ScreenRecordXml.SelectSingleNode("//QuanoRex//Settings//VideoType");

                // This writes CV.RuntimeVar.FPS, not the VideoFPS value the frame-rate handlers
                // set.
                nodeFPS.InnerText = CV.RuntimeVar.FPS.ToString().ToString();

                // X264 is saved as mp4 and FLV as flv; MSVideo, XVID and any other value fall back
                // to avi.
                if (CV.RuntimeVar.VideoType == RuntimeVariable.VideoTypeFlag.X264)
                {
                    nodeVT.InnerText = "mp4";
                }
                else if (CV.RuntimeVar.VideoType == RuntimeVariable.VideoTypeFlag.FLV)
                {
                    nodeVT.InnerText = "flv";
                }
                else
                {
                    nodeVT.InnerText = "avi";
                }

                ScreenRecordXml.Save(configPath);
            }
            catch (System.Exception)
            {
            }

            #endregion
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel4 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.rdoFLV = new System.Windows.Forms.RadioButton();
            this.rdoX264 = new System.Windows.Forms.RadioButton();
            this.rdoXVID = new System.Windows.Forms.RadioButton();
            this.rdoMSVideo = new System.Windows.Forms.RadioButton();
            this.txt_VideoFPS = new System.Windows.Forms.TextBox();
            this.chk_custom = new System.Windows.Forms.CheckBox();
            this.cmo_VideoQuility = new System.Windows.Forms.ComboBox();
            this.cmo_SoundQuility = new System.Windows.Forms.ComboBox();
            this.RecordSetting = new System.Windows.Forms.PictureBox();
            this.btn_default = new ZenraNor.MyMenuButton();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RecordSetting)).BeginInit();
            this.SuspendLayout();
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.BackgroundImage = zhtw_frmWizard.bkline;
            this.panel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel4.Controls.Add(this.pictureBox2);
            this.panel4.Controls.Add(this.btn_default);
            this.panel4.Controls.Add(this.rdoFLV);
            this.panel4.Controls.Add(this.rdoX264);
            this.panel4.Controls.Add(this.rdoXVID);
            this.panel4.Controls.Add(this.rdoMSVideo);
            this.panel4.Controls.Add(this.txt_VideoFPS);
            this.panel4.Controls.Add(this.chk_custom);
            this.panel4.Controls.Add(this.cmo_VideoQuility);
            this.panel4.Controls.Add(this.cmo_SoundQuility);
            this.panel4.Controls.Add(this.RecordSetting);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(770, 375);
            this.panel4.TabIndex = 17;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = zhtw_frmWizard.ObneVex_Logo;
            this.pictureBox2.Location = new System.Drawing.Point(500, 300);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(259, 92);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // rdoFLV
            // 
            this.rdoFLV.AutoSize = true;
            this.rdoFLV.BackColor = System.Drawing.Color.Transparent;
            this.rdoFLV.Location = new System.Drawing.Point(450, 176);
            this.rdoFLV.Name = "rdoFLV";
            this.rdoFLV.Size = new System.Drawing.Size(14, 13);
            this.rdoFLV.TabIndex = 17;
            this.rdoFLV.TabStop = true;
            this.rdoFLV.Tag = "FLV";
            this.rdoFLV.UseVisualStyleBackColor = false;
            this.rdoFLV.Click += new System.EventHandler(this.rdoAVI_Click);
            // 
            // rdoX264
            // 
            this.rdoX264.AutoSize = true;
            this.rdoX264.BackColor = System.Drawing.Color.Transparent;
            this.rdoX264.Location = new System.Drawing.Point(450, 238);
            this.rdoX264.Name = "rdoX264";
            this.rdoX264.Size = new System.Drawing.Size(14, 13);
            this.rdoX264.TabIndex = 17;
            this.rdoX264.TabStop = true;
            this.rdoX264.Tag = "X264";
            this.rdoX264.UseVisualStyleBackColor = false;
            this.rdoX264.Click += new System.EventHandler(this.rdoAVI_Click);
            // 
            // rdoXVID
            // 
            this.rdoXVID.AutoSize = true;
            this.rdoXVID.BackColor = System.Drawing.Color.Transparent;
            this.rdoXVID.Location = new System.Drawing.Point(197, 238);
            this.rdoXVID.Name = "rdoXVID";
            this.rdoXVID.Size = new System.Drawing.Size(14, 13);
            this.rdoXVID.TabIndex = 17;
            this.rdoXVID.TabStop = true;
            this.rdoXVID.Tag = "XVID";
            this.rdoXVID.UseVisualStyleBackColor = false;
            this.rdoXVID.Click += new System.EventHandler(this.rdoAVI_Click);
            // 
            // rdoMSVideo
            // 
            this.rdoMSVideo.AutoSize = true;
            this.rdoMSVideo.BackColor = System.Drawing.Color.Transparent;
            this.rdoMSVideo.Location = new System.Drawing.Point(197, 176);
            this.rdoMSVideo.Name = "rdoMSVideo";
            this.rdoMSVideo.Size = new System.Drawing.Size(14, 13);
            this.rdoMSVideo.TabIndex = 17;
            this.rdoMSVideo.TabStop = true;
            this.rdoMSVideo.Tag = "MSVideo";
            this.rdoMSVideo.UseVisualStyleBackColor = false;
            this.rdoMSVideo.Click += new System.EventHandler(this.rdoAVI_Click);
            // 
            // txt_VideoFPS
            // 
            this.txt_VideoFPS.Enabled = false;
            this.txt_VideoFPS.Location = new System.Drawing.Point(265, 119);
            this.txt_VideoFPS.Name = "txt_VideoFPS";
            this.txt_VideoFPS.Size = new System.Drawing.Size(66, 22);
            this.txt_VideoFPS.TabIndex = 16;
            this.txt_VideoFPS.Text = "3";
            this.txt_VideoFPS.TextChanged += new System.EventHandler(this.txt_VideoFPS_TextChanged);
            // 
            // chk_custom
            // 
            this.chk_custom.AutoSize = true;
            this.chk_custom.BackColor = System.Drawing.Color.Transparent;
            this.chk_custom.Location = new System.Drawing.Point(199, 123);
            this.chk_custom.Name = "chk_custom";
            this.chk_custom.Size = new System.Drawing.Size(15, 14);
            this.chk_custom.TabIndex = 15;
            this.chk_custom.Tag = "CUSTOM";
            this.chk_custom.UseVisualStyleBackColor = false;
            this.chk_custom.CheckedChanged += new System.EventHandler(this.chk_custom_CheckedChanged);
            // 
            // cmo_VideoQuility
            // 
            this.cmo_VideoQuility.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmo_VideoQuility.FormattingEnabled = true;
            this.cmo_VideoQuility.Items.AddRange(new object[] {
            "低 (每秒 1 個畫面)",
            "標準 (每秒 3 個畫面)",
            "高 (每秒 5 個畫面)"});
            this.cmo_VideoQuility.Location = new System.Drawing.Point(210, 91);
            this.cmo_VideoQuility.Name = "cmo_VideoQuility";
            this.cmo_VideoQuility.Size = new System.Drawing.Size(238, 20);
            this.cmo_VideoQuility.TabIndex = 14;
            this.cmo_VideoQuility.SelectedIndexChanged += new System.EventHandler(this.cmo_SoundQuility_SelectedIndexChanged);
            // 
            // cmo_SoundQuility
            // 
            this.cmo_SoundQuility.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmo_SoundQuility.FormattingEnabled = true;
            this.cmo_SoundQuility.Items.AddRange(new object[] {
            "低",
            "標準 (建議使用)",
            "高",
            "沒有音訊"});
            this.cmo_SoundQuility.Location = new System.Drawing.Point(209, 14);
            this.cmo_SoundQuility.Name = "cmo_SoundQuility";
            this.cmo_SoundQuility.Size = new System.Drawing.Size(238, 20);
            this.cmo_SoundQuility.TabIndex = 13;
            this.cmo_SoundQuility.SelectedIndexChanged += new System.EventHandler(this.cmo_SoundQuility_SelectedIndexChanged);
            // 
            // RecordSetting
            // 
            this.RecordSetting.BackColor = System.Drawing.Color.Transparent;
            this.RecordSetting.Image = zhtw_frmWizard.RecordSetting;
            this.RecordSetting.Location = new System.Drawing.Point(44, 8);
            this.RecordSetting.Name = "RecordSetting";
            this.RecordSetting.Size = new System.Drawing.Size(718, 308);
            this.RecordSetting.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.RecordSetting.TabIndex = 12;
            this.RecordSetting.TabStop = false;
            // 
            // btn_default
            // 
            this.btn_default._AutoSize = true;
            this.btn_default._Enable = true;
            this.btn_default._Locked = false;
            this.btn_default._LockedMode = ZenraNor.MyMenuButton.LockButtonMode.MouseDown;
            this.btn_default._一般 = zhtw_frmWizard.btn_default1;
            this.btn_default._按下 = zhtw_frmWizard.btn_default2;
            this.btn_default._無作用 = null;
            this.btn_default._移上 = zhtw_frmWizard.btn_default2;
            this.btn_default.BackgroundImage = zhtw_frmWizard.btn_default1;
            this.btn_default.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btn_default.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn_default.Information = null;
            this.btn_default.Location = new System.Drawing.Point(44, 340);
            this.btn_default.Name = "btn_default";
            this.btn_default.Size = new System.Drawing.Size(127, 32);
            this.btn_default.TabIndex = 18;
            this.btn_default._doClick += new System.EventHandler(this.btn_default__doClick);
            // 
            // uiSettingRecorder
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel4);
            this.Name = "uiSettingRecorder";
            this.Size = new System.Drawing.Size(770, 375);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RecordSetting)).EndInit();
            this.ResumeLayout(false);

        }


        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container; the base class then disposes
            // the child controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
