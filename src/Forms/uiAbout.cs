/*
 * Shows a fixed about panel with a picture, a hidden logo and a link button. A click opens a web
 * address through the shell, then calls ButtonBaseClick("Desktop") on the fish-eye menu.
 */
using ZenraNor.zhtw;
using PopupControl;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor.Forms
{
	public class uiAbout : UserControl
	{
		private IContainer components;

		private Panel panel4;

		private PictureBox pictureBox1;

		private MyMenuButton btnLink;

		private PictureBox pictureBox2;

		private int HitTick;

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
            this.panel4 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.btnLink = new ZenraNor.MyMenuButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.White;
            this.panel4.BackgroundImage = zhtw_frmWizard.bkline;
            this.panel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel4.Controls.Add(this.pictureBox2);
            this.panel4.Controls.Add(this.btnLink);
            this.panel4.Controls.Add(this.pictureBox1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(768, 450);
            this.panel4.TabIndex = 18;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = zhtw_frmWizard.ObneVex_Logo;
            this.pictureBox2.Location = new System.Drawing.Point(334, 359);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(160, 61);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 21;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            // 
            // btnLink
            // 
            this.btnLink._AutoSize = true;
            this.btnLink._Enable = true;
            this.btnLink._Locked = false;
            this.btnLink._LockedMode = ZenraNor.MyMenuButton.LockButtonMode.MouseDown;
            this.btnLink._一般 = zhtw.utils.quanorex_profile;
            this.btnLink._按下 = zhtw.utils.quanorex_profile2;
            this.btnLink._無作用 = null;
            this.btnLink._移上 = zhtw.utils.quanorex_profile2;
            this.btnLink.BackColor = System.Drawing.Color.Transparent;
            this.btnLink.BackgroundImage = zhtw.utils.quanorex_profile;
            this.btnLink.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLink.Information = null;
            this.btnLink.Location = new System.Drawing.Point(545, 355);
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(216, 70);
            this.btnLink.TabIndex = 2;
            this.btnLink._doClick += new System.EventHandler(this.btnLink_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = zhtw.utils.quanorex;
            this.pictureBox1.Location = new System.Drawing.Point(120, 50);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(402, 336);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // uiAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel4);
            this.Name = "uiAbout";
            this.Size = new System.Drawing.Size(768, 450);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}

		public uiAbout()
		{
            this.InitializeComponent();
		}

		private void btnLink_Click(object sender, EventArgs e)
		{
			// TickCount is in milliseconds, so clicks within 2000 ms of the last accepted one do
			// nothing.
			if (Environment.TickCount - this.HitTick > 2000)
			{
                new Process
				{
					EnableRaisingEvents = false,
					StartInfo = 
					{
						FileName = "http://www.whiteboard-vendor.example"
					}
				}.Start();
				this.HitTick = Environment.TickCount;
				CV.s_frmFishEyeMenu.ButtonBaseClick("Desktop");
			}
		}
	}
}
