/*
 * Lets the user choose a capture device and a display mode, then opens the webcam window. Device
 * names come from a hidden Flash movie through its FSCommand event as one newline-separated
 * string. The handler fills the combo box and records every name in CameraList. On OK, the device,
 * its index and the mode are saved through CV.WebcamVar and the Flash settings file is copied into
 * the user profile. The dialog then closes and frmWebcam opens, either full screen ("VR") or as a
 * small owned window ("VC").
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using ZenraNor.zhtw;

namespace ZenraNor
{
	public class frmWebcamDialog : Form
	{
		private IContainer components;
		private GroupBox groupBox1;
		private Label lbl_title;
		private RadioButton rdo_vr;
		private RadioButton rdo_vc;
		private PictureBox pictureBox1;
		private PictureBox pictureBox2;
		private Button btn_cancle;
		private Button btn_ok;
		private ComboBox comboBox1;
		private AxShockwaveFlashObjects.AxShockwaveFlash axShockwaveFlash1;
		/// <summary>
		/// Holds every name in Flash's order, including the screen-capture-recorder entry that the
		/// combo box leaves out. So for "screen-capture-recorder\nCam A", the combo shows Cam A at
		/// index 0 while GetCamera returns 1.
		/// </summary>
		private List<string> CameraList = new List<string>();
		public frmWebcamDialog()
		{
			this.InitializeComponent();
			this.SetLanguage();
			this.csInit();
		}
		private void SetLanguage()
		{
			CV.LanguageVar.SetLanguage(System.Threading.Thread.CurrentThread);
			this.Text = CV.LanguageVar.LanguageManager.GetString("frmWebcamDialog.Text");
			this.lbl_title.Text = CV.LanguageVar.LanguageManager.GetString("frmWebcamDialog.lbl_title");
			this.rdo_vr.Text = CV.LanguageVar.LanguageManager.GetString("frmWebcamDialog.rdo_vr");
			this.rdo_vc.Text = CV.LanguageVar.LanguageManager.GetString("frmWebcamDialog.rdo_vc");
			this.btn_ok.Text = CV.LanguageVar.LanguageManager.GetString("frmWebcamDialog.btn_ok");
			this.btn_cancle.Text = CV.LanguageVar.LanguageManager.GetString("frmWebcamDialog.btn_cancle");
		}
		private void csInit()
		{
			// Any stored mode other than exactly "VR" selects the windowed mode.
			if (CV.WebcamVar.ShowMode.Equals("VR"))
			{
				this.rdo_vr.Checked = true;
			}
			else
			{
				this.rdo_vc.Checked = true;
			}
			// The movie is hidden and is only used to report the device list.
			this.axShockwaveFlash1.Visible = false;
			this.axShockwaveFlash1.Movie = System.Windows.Forms.Application.StartupPath + "\\FlashPlayer\\WebcamList.swf";
			this.axShockwaveFlash1.FSCommand += new AxShockwaveFlashObjects._IShockwaveFlashEvents_FSCommandEventHandler(this.axShockwaveFlash1_FSCommand);
		}
		/// <summary>
		/// Returns the index of the first exact match in CameraList, or -1 if there is none.
		/// </summary>
		private int GetCamera(string camera)
		{
			int result = -1;
			for (int i = 0; i < this.CameraList.Count; i++)
			{
				if (this.CameraList[i].Equals(camera))
				{
					result = i;
					break;
				}
			}
			return result;
		}
		private void axShockwaveFlash1_FSCommand(object sender, AxShockwaveFlashObjects._IShockwaveFlashEvents_FSCommandEvent e)
		{
			string args = e.args;
			string[] array = args.Split(new char[]
			{
				'\n'
			}, StringSplitOptions.RemoveEmptyEntries);
			int num = 0;
			string a = null;
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				// This name is skipped in any letter case. It still goes into CameraList so that
				// the indices stay aligned with Flash.
				if (!text.ToLower().Equals("screen-capture-recorder"))
				{
					if (text.Equals(CV.WebcamVar.CaptureDevice))
					{
						a = text;
					}
					this.comboBox1.Items.Add(text);
					num++;
				}
				this.CameraList.Add(text);
			}
			if (num >= 1)
			{
				// If the saved device is not in the list, the first listed device is selected.
				if (a == null)
				{
					this.comboBox1.SelectedIndex = 0;
					return;
				}
				this.comboBox1.SelectedItem = a;
				return;
			}
			else
			{
				// The placeholder item is selected but OK is disabled, so it can never be saved as
				// a device.
				this.comboBox1.Items.Add("No Capture Device.");
				this.comboBox1.SelectedIndex = 0;
				this.btn_ok.Enabled = false;
			}
		}
		private void btn_cancle_Click(object sender, EventArgs e)
		{
			base.Close();
		}
		private void pictureBox2_Click(object sender, EventArgs e)
		{
			this.rdo_vr.Checked = true;
		}
		private void pictureBox1_Click(object sender, EventArgs e)
		{
			this.rdo_vc.Checked = true;
		}
		/// <summary>
		/// Creates the Flash Player sys folder and its #local subfolder when they are missing, then
		/// copies settings.sol into both, overwriting existing copies. Every failure is swallowed,
		/// so the dialog carries on even if the source file is absent.
		/// </summary>
		private void CheckFlashSecurity()
		{
			string text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Macromedia\\Flash Player\\macromedia.com\\support\\flashplayer\\sys";
			try
			{
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
					System.IO.Directory.CreateDirectory(text + "\\#local");
				}
			}
			catch (System.Exception)
			{
			}
			try
			{
				if (System.IO.Directory.Exists(text))
				{
					string sourceFileName = System.Windows.Forms.Application.StartupPath + "\\FlashPlayer\\settings.sol";
					System.IO.File.Copy(sourceFileName, text + "\\settings.sol", true);
					System.IO.File.Copy(sourceFileName, text + "\\#local\\settings.sol", true);
				}
			}
			catch (System.Exception)
			{
			}
		}
		private void btn_ok_Click(object sender, EventArgs e)
		{
			if (this.comboBox1.SelectedItem == null)
			{
				return;
			}
			this.CheckFlashSecurity();
			CV.WebcamVar.CaptureDevice = this.comboBox1.SelectedItem.ToString();
			// The index comes from CameraList, so it follows Flash's ordering rather than the
			// combo's.
			CV.WebcamVar.CaptureDeviceIndex = this.GetCamera(CV.WebcamVar.CaptureDevice);
			if (this.rdo_vr.Checked)
			{
				CV.WebcamVar.ShowMode = "VR";
			}
			else
			{
				CV.WebcamVar.ShowMode = "VC";
			}
			CV.WebcamVar.SaveConfig(CV.RuntimeVar.RuntimeSetting);
			// The VR branch opens frmWebcam at the origin with the size of Utilities.ScreenArea.
			// It also turns off WBMode and switches the fish-eye menu page.
			if (this.rdo_vr.Checked)
			{
				base.Close();
				CV.s_frmWebcam = new ZenraNor.frmWebcam();
				CV.s_frmWebcam.Location = Point.Empty;
				CV.s_frmWebcam.Size = Utilities.ScreenArea.Size;
				CV.s_frmWebcam.Show();
				CV.DrawVar.CurrentBoard.WBMode = false;
				CV.s_frmFishEyeMenu.ChangePage(true);
				CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Selection;
				CV.s_frmMouseSurface.Cursor = System.Windows.Forms.Cursors.Arrow;
				return;
			}
			base.Close();
			// The VC branch opens frmWebcam as a topmost, sizable 328×267 window at (20,20), owned
			// by the status menu and titled with the VC option's text.
			CV.s_frmWebcam = new ZenraNor.frmWebcam();
			CV.s_frmWebcam.TopMost = true;
			CV.s_frmWebcam.Owner = CV.s_frmStatusMenu;
			CV.s_frmWebcam.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			CV.s_frmWebcam.MaximizeBox = false;
			CV.s_frmWebcam.MinimizeBox = false;
			CV.s_frmWebcam.ShowIcon = false;
			CV.s_frmWebcam.ShowInTaskbar = false;
			CV.s_frmWebcam.Text = this.rdo_vc.Text;
			CV.s_frmWebcam.Size = new System.Drawing.Size(328, 267);
			CV.s_frmWebcam.Location = new System.Drawing.Point(20, 20);
			CV.s_frmWebcam.Show();
			CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Selection;
			CV.s_frmMouseSurface.Cursor = System.Windows.Forms.Cursors.Arrow;
		}
		private void frmWebcamDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// Clearing Movie unloads the Flash content. Any error while doing so is ignored so
				// that closing is not blocked.
				this.axShockwaveFlash1.Movie = "";
			}
			catch
			{
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ZenraNor.frmWebcamDialog));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.rdo_vc = new System.Windows.Forms.RadioButton();
			this.rdo_vr = new System.Windows.Forms.RadioButton();
			this.lbl_title = new System.Windows.Forms.Label();
			this.btn_cancle = new System.Windows.Forms.Button();
			this.btn_ok = new System.Windows.Forms.Button();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.axShockwaveFlash1 = new AxShockwaveFlashObjects.AxShockwaveFlash();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).BeginInit();
			base.SuspendLayout();
			this.groupBox1.Controls.Add(this.axShockwaveFlash1);
			this.groupBox1.Controls.Add(this.pictureBox2);
			this.groupBox1.Controls.Add(this.pictureBox1);
			this.groupBox1.Controls.Add(this.rdo_vc);
			this.groupBox1.Controls.Add(this.rdo_vr);
			this.groupBox1.Controls.Add(this.lbl_title);
			this.groupBox1.Location = new System.Drawing.Point(11, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(375, 235);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.pictureBox2.Image = utils.workspace;
			this.pictureBox2.Location = new System.Drawing.Point(11, 54);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(96, 96);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox2.TabIndex = 2;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
			this.pictureBox1.Image = utils.konversation;
			this.pictureBox1.Location = new System.Drawing.Point(92, 118);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(96, 96);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			this.rdo_vc.AutoSize = true;
			this.rdo_vc.Location = new System.Drawing.Point(203, 160);
			this.rdo_vc.Name = "rdo_vc";
			this.rdo_vc.Size = new System.Drawing.Size(103, 16);
			this.rdo_vc.TabIndex = 1;
			this.rdo_vc.Text = "講師模式(視窗)";
			this.rdo_vc.UseVisualStyleBackColor = true;
			this.rdo_vr.AutoSize = true;
			this.rdo_vr.Checked = true;
			this.rdo_vr.Location = new System.Drawing.Point(125, 80);
			this.rdo_vr.Name = "rdo_vr";
			this.rdo_vr.Size = new System.Drawing.Size(151, 16);
			this.rdo_vr.TabIndex = 1;
			this.rdo_vr.TabStop = true;
			this.rdo_vr.Text = "實物投影機模式(全營幕)";
			this.rdo_vr.UseVisualStyleBackColor = true;
			this.lbl_title.AutoSize = true;
			this.lbl_title.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lbl_title.Location = new System.Drawing.Point(14, 18);
			this.lbl_title.Name = "lbl_title";
			this.lbl_title.Size = new System.Drawing.Size(139, 15);
			this.lbl_title.TabIndex = 0;
			this.lbl_title.Text = "請選擇其中一種攝影模式";
			this.btn_cancle.Location = new System.Drawing.Point(315, 249);
			this.btn_cancle.Name = "btn_cancle";
			this.btn_cancle.Size = new System.Drawing.Size(70, 25);
			this.btn_cancle.TabIndex = 4;
			this.btn_cancle.Tag = "Cancle";
			this.btn_cancle.Text = "&關閉";
			this.btn_cancle.UseVisualStyleBackColor = true;
			this.btn_cancle.Click += new System.EventHandler(this.btn_cancle_Click);
			this.btn_ok.Location = new System.Drawing.Point(231, 249);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.Size = new System.Drawing.Size(70, 25);
			this.btn_ok.TabIndex = 3;
			this.btn_ok.Tag = "OK";
			this.btn_ok.Text = "&確定";
			this.btn_ok.UseVisualStyleBackColor = true;
			this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(11, 253);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(188, 20);
			this.comboBox1.TabIndex = 5;
			this.axShockwaveFlash1.Enabled = true;
			this.axShockwaveFlash1.Location = new System.Drawing.Point(269, 21);
			this.axShockwaveFlash1.Name = "axShockwaveFlash1";
			this.axShockwaveFlash1.OcxState = (System.Windows.Forms.AxHost.State)componentResourceManager.GetObject("axShockwaveFlash1.OcxState");
			this.axShockwaveFlash1.Size = new System.Drawing.Size(192, 192);
			this.axShockwaveFlash1.TabIndex = 3;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			base.ClientSize = new System.Drawing.Size(398, 283);
			base.Controls.Add(this.comboBox1);
			base.Controls.Add(this.btn_cancle);
			base.Controls.Add(this.btn_ok);
			base.Controls.Add(this.groupBox1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmWebcamDialog";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ObneVex Webcam Wizard";
			base.TopMost = true;
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWebcamDialog_FormClosing);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).EndInit();
			base.ResumeLayout(false);
		}
	}
}
