/*
 * Starts the application: it checks the desktop theme, sets the thread language, reads standalone
 * mode and the company type through NativeAPI, and stops if Utilities.IsExistProce returns true.
 * Outside standalone mode it runs CheckValid, whose thrown message Main shows before quitting.
 * OpenEnv then installs the keyboard hook, and the frmPenService form runs. CloseEnv undoes
 * OpenEnv's settings and kills named processes; it is called when the form's run loop throws in
 * non-standalone mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ZenraNor
{
    internal static class Program
    {
        /// <summary>
        /// An empty result from PriviRix.RegisterDLL.DataCheck means success; any other result ends
        /// in an exception whose message Main displays.
        /// </summary>
        private static void CheckValid(string validSN)
        {
            string message = "";
            string result = PriviRix.RegisterDLL.DataCheck(validSN);
            Console.WriteLine("-->" + result);
            if (result != null && result.Length == 0)
            {
                return;
            }

            // For a known prefix with detail, the text after the first comma is formatted into the
            // resource message; for example "expire,X" puts X into Startup.ExpiredInvalid.
            if (result.IndexOf("detected illagel") == 0)
            {
                string detail = result.Split(',')[1];
                message = Properties.Resources.ResourceManager.GetString("Startup.TimerInvalid");
                message = string.Format(message, (object)detail);
            }
            else if (result.IndexOf("expire") == 0)
            {
                string detail = result.Split(',')[1];
                message = Properties.Resources.ResourceManager.GetString("Startup.ExpiredInvalid");
                message = string.Format(message, (object)detail);
            }
            else if (result.IndexOf("permission") == 0)
            {
                message = Properties.Resources.ResourceManager.GetString("Startup.AuthorizationInvalid");
            }
            else if (result.IndexOf("nousbkey") == 0)
            {
                message = Properties.Resources.ResourceManager.GetString("Startup.USBKeyInvalid");
            }
            else
            {
                // An unrecognised result launches this program when the file exists and leaves
                // message empty, so Main quits without showing a dialog.
                string registerPath = CV.RuntimeVar.InstallDir + "\\ProductCenter\\PriviRix.exe";
                if (File.Exists(registerPath))
                {
                    Process.Start(registerPath);
                }
            }

            throw new Exception(message);
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // On Windows 7 the program refuses to start unless desktop composition is enabled.
            if (OSInfo.IsWindows7 && !API.DwmIsCompositionEnabled())
            {
                MessageBox.Show("The current theme doesn't support Windows Aero.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            CV.LanguageVar.SetLanguage(Thread.CurrentThread);
            // CheckStandlone may end the process before the steps below run.
            CheckStandlone(args);
            CheckCopmpany();

            if (Utilities.IsExistProce())
            {
                return;
            }

            // A first argument equal to "SlideShow" after trimming turns on slide-show mode.
            if (args != null && args.Length > 0)
            {
                string mode = args[0].Trim();
                if (mode.Equals("SlideShow"))
                {
                    CV.ProjectVar.IsSlideShow = true;
                }
            }

            try
            {
                if (!CV.ProjectVar.IsStandlone)
                {
                    CheckValid("");
                }
            }
            catch (Exception ex)
            {
                // An empty message skips the dialog, but start-up still stops.
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    string title = Properties.Resources.ResourceManager.GetString("MessageTitle2");
                    MessageBox.Show(ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return;
            }

            OpenEnv();

            if (!CV.ProjectVar.IsStandlone)
            {
                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    frmPenService form = new frmPenService(args);
                    form.ShowInTaskbar = false;
                    Application.Run(form);
                }
                catch (Exception ex)
                {
                    // In non-standalone mode, a failure inside the form's loop restores the
                    // environment and writes the exception to the console; the standalone branch
                    // below has no such handler.
                    CloseEnv();
                    Console.WriteLine(ex.ToString());
                }
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                frmPenService form = new frmPenService(args);
                form.ShowInTaskbar = false;
                Application.Run(form);
            }
        }

        /// <summary>
        /// NativeAPI.ObneVex returning 1 marks standalone mode, and -1 exits at once; in standalone
        /// mode the process also exits when no arguments were given.
        /// </summary>
        public static void CheckStandlone(string[] args)
        {
            int boardState = NativeAPI.ObneVex();
            CV.ProjectVar.IsStandlone = boardState == 1;
            if (boardState == -1)
            {
                Environment.Exit(0);
                return;
            }

            if (CV.ProjectVar.IsStandlone)
            {
                if (args == null || args.Length <= 0)
                {
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// A failure is reported in a message box, and start-up continues with CompanyType
        /// unchanged.
        /// </summary>
        public static void CheckCopmpany()
        {
            try
            {
                CV.ProjectVar.CompanyType = CV.ProjectVar.CompareCompany(NativeAPI.CompanyName());
            }
            catch (Exception ex)
            {
                MessageBox.Show("error2=" + ex.ToString());
            }
        }

        public static void OpenEnv()
        {
            CV.RuntimeVar.CheckFolder();
            GlobalKeyboardHook.InstallHook();
            Utilities.SetMediaPlayerOverlay(false);
        }

        /// <summary>
        /// Reverses OpenEnv's hook and overlay settings, makes the Start menu visible, and kills
        /// the three named processes.
        /// </summary>
        public static void CloseEnv()
        {
            GlobalKeyboardHook.UnInstallHook();
            Utilities.SetStartMenuVisibility(true);
            Utilities.SetMediaPlayerOverlay(true);
            Utilities.KillProce("SendKeyCode");
            Utilities.KillProce("ButtonTest");
            Utilities.KillProce("ConsoleApp");
        }
    }
}
