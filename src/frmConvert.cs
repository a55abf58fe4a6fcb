/*
 * Converts a media file to a temporary FLV by running ffmpeg.exe from the application folder on a
 * worker thread, while a small progress form shows the percentage. OnShown calls Start, which runs
 * ImportMedia. ImportMedia reads ffmpeg's stderr line by line, parses the total duration and the
 * current time= value into a percent, and pushes it through ProgressBarChange, which marshals to
 * the UI thread. When the loop ends, FlvFile gets the output path and ProgressBarComplete closes
 * the form. The constructor registers the form in CV.s_frmConvert and OnClosed clears it, while
 * Stop sets the flag the read loop checks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Control = System.Windows.Forms.Control;
using ProgressBar = System.Windows.Forms.ProgressBar;

namespace ZenraNor
{
    public class frmConvert : Form
    {
        private IContainer components;
        private ProgressBar progressBar1;
        private MyAction0 MyControlDelegate;
        private FileInfo MediaFile;
        public string FlvFile;
        /// <summary>
        /// Set by Stop from another thread; the read loop exits at its next check once it is true.
        /// </summary>
        private bool stop;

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
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.ForeColor = System.Drawing.Color.Red;
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(262, 29);
            this.progressBar1.Step = 100;
            this.progressBar1.TabIndex = 1;
            this.progressBar1.Value = 100;
            // 
            // frmConvert
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(262, 29);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmConvert";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Flv Convert...";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Highest percent shown so far. ProgressBarChange ignores values not above it, so the bar
        /// never moves backward.
        /// </summary>
        int lastv = -1;
        public frmConvert(FileInfo file)
        {
            MediaFile = file;
            CV.s_frmConvert = this;
            InitializeComponent();
        }


        void Start()
        {
            // Runs off the UI thread so the blocking reads of ffmpeg output do not freeze the
            // form; UI updates go back through Invoke.
            Thread t1 = new Thread(()=>
            {
                ImportMedia(MediaFile);
            });
            t1.Start();
        }

        public void Stop()
        {
            stop = true;
            Utilities.KillProce("ffmpeg");
        }
        void ImportMedia(FileInfo fileinfo)
        {
            ProgressBarInit(100);

            // Output goes to the temp folder under a name built from Utilities.NewGuid with an
            // .flv extension.
            string fileName = CV.RuntimeVar.SystemTempPath + "\\" + Utilities.NewGuid() + ".flv";

            try
            {
                Console.WriteLine("a");
                string Ffmpeg = Application.StartupPath + "\\ffmpeg.exe";

                StringBuilder arguments = new StringBuilder();
                // Paths are quoted so they may contain spaces, and -y lets ffmpeg overwrite the
                // output without prompting.
                arguments.Append(" -i \"" + fileinfo.FullName + "\" -ab 56 -ar 22050 -qscale 6 -b 500 -y \"" + fileName + "\"");

                Process pro = new Process();
                pro.StartInfo.FileName = Ffmpeg;
                pro.StartInfo.Arguments = arguments.ToString();
                pro.StartInfo.UseShellExecute = false;
                pro.StartInfo.RedirectStandardError = true;
                pro.StartInfo.RedirectStandardOutput = true;
                pro.StartInfo.CreateNoWindow = true;
                pro.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                pro.Start();

                // ffmpeg writes its Duration and time= progress lines to stderr, so only that
                // stream is parsed.
                System.IO.StreamReader strmReader = pro.StandardError;
                string strEncoderOut = null;
                // A value of -1 means "not parsed yet" for both the duration and the current time.
                double mediaDuration = -1;
                double nowTime = -1;
                while (!pro.HasExited && !stop)
                {
                    strEncoderOut = strmReader.ReadLine();
                    try
                    {
                        // Once both values are known, every line is treated as a progress line.
                        // Lines without time= and bitrate= make Substring throw, and the inner
                        // catch skips them.
                        if (mediaDuration > 0 && nowTime > 0)
                        {
                            int index = strEncoderOut.IndexOf("time=") + 5;
                            int end = strEncoderOut.IndexOf("bitrate=");
                            string s = strEncoderOut.Substring(index, end - index);

                            // Truncated to whole seconds, e.g. "time=12.34 bitrate=" gives 12, and
                            // with a duration of 120 that gives v = 10.
                            nowTime = (int)Convert.ToDouble(s);

                            //開始轉換FLV 
                            int v = (int)(nowTime / mediaDuration * 100);
                            ProgressBarChange(v);
                        }

                        //得到影片秒數 
                        if (mediaDuration == -1 && strEncoderOut.Contains("Duration:"))
                        {
                            string[] dd;
                            // For example, "Duration: 00:01:30.50, start..." splits into
                            // "Duration", " 00", "01", "30", "50", ..., so h=0, m=1 and s=30,
                            // which gives 90 seconds with the fraction dropped.
                            dd = strEncoderOut.Trim().Split(new char[] { ':', '.', ',' });

                            int h = Convert.ToInt32(dd[1]);
                            int m = Convert.ToInt32(dd[2]);
                            int s = (int)Convert.ToDouble(dd[3]);

                            mediaDuration = (h * 3600) + (m * 60) + s;
                        }
                        else if (mediaDuration > 0 && nowTime == -1 && strEncoderOut.Contains("time="))
                        {
                            int index = strEncoderOut.IndexOf("time=") + 5;
                            int end = strEncoderOut.IndexOf("bitrate=");
                            string s = strEncoderOut.Substring(index, end - index);

                            nowTime = Convert.ToDouble(s);

                            int v = (int)(nowTime / mediaDuration * 100);
                            ProgressBarChange(v);
                        }
                    }
                    catch
                    {
                    }
                }
                // Assigned whenever the loop ends without an exception, including after Stop.
                FlvFile = fileName;
            }
            catch
            {
            }
            // Reached even after an exception, so the form always closes.
            ProgressBarComplete(100);
        }

        /// <summary>
        /// Takes object so it can re-invoke itself on the UI thread through the
        /// MyAction1&lt;object&gt; delegate.
        /// </summary>
        private void ProgressBarInit(object obj)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MyAction1<object>(ProgressBarInit), obj);
                return;
            }

            int v = (int) obj;
            progressBar1.Maximum = v;
        }




        private void ProgressBarChange(object obj)
        {
            int v = (int) obj;
            // Stale values are dropped before marshalling, which avoids an Invoke for each
            // repeated percentage.
            if (v <= lastv)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MyAction1<object>(ProgressBarChange), obj);
                return;
            }
            // Checked again on the UI thread because lastv may have changed since the first test.
            if (v > lastv)
            {
                lastv = v;
                progressBar1.Value = v;

                StringBuilder t1 = new StringBuilder();
                string a = CV.LanguageVar.Language;
                // The title is localised: zh-TW gets Chinese text, and any other language gets
                // e.g. "Process...45%".
                if (a.Equals("zh-TW"))
                {
                    t1.Append("處理中...");
                    t1.Append(v + "%");
                }
                else
                {
                    t1.Append("Process...");
                    t1.Append(v + "%");
                }
                    
                Text = t1.ToString();
            }
        }


        private void ProgressBarComplete(object obj)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MyAction1<object>(ProgressBarComplete), obj);
                return;
            }

            // Forces 100% before closing; if 100 was already shown, this does nothing.
            ProgressBarChange(100);
            Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Clears the global reference set in the constructor.
            CV.s_frmConvert = null;
        }
    }
}
