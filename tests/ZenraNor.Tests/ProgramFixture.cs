using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    /// <summary>
    /// Starts the program once, behind the licence check, the way Program.Main does after it:
    /// OpenEnv, then frmPenService on its own UI thread, which builds the menus and surfaces.
    /// The first commit's data folders are Windows paths (C:\...), so they are pointed at a
    /// temporary folder first, and so is the settings file. Tests run their steps on the UI
    /// thread through Run.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public readonly string Folder;
        private readonly Thread m_UiThread;
        private Exception m_StartError;

        /// <summary>
        /// The tool and page count the program started with, taken before any test ran.
        /// </summary>
        public DrawVariable.DrawingType ToolAtStart;
        public int PagesAtStart;

        public ProgramFixture() : this(Path.Combine(Path.GetTempPath(), "zenranor-tests-" + Guid.NewGuid().ToString("N")))
        {
        }

        internal ProgramFixture(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(Folder);
            CV.RuntimeVar.ObneVexData = Path.Combine(Folder, "data");
            CV.RuntimeVar.ObneVexTemp = Path.Combine(Folder, "temp") + Path.DirectorySeparatorChar;
            CV.RuntimeVar.SystemTempPath = Path.Combine(Folder, "systemtemp");
            // The program gets a copy of the settings file that ships beside it, so the tests'
            // writes leave the shipped one alone.
            string settings = Path.Combine(Folder, "Runtime.ini");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(CV).Assembly.Location), "Runtime.ini"), settings);
            CV.RuntimeVar.RuntimeSetting = new CINI(settings);
            ManualResetEvent started = new ManualResetEvent(false);
            m_UiThread = new Thread(() =>
            {
                try
                {
                    typeof(CV).Assembly.GetType("ZenraNor.Program").GetMethod("OpenEnv").Invoke(null, null);
                    frmPenService service = new frmPenService(new string[0]);
                    service.ShowInTaskbar = false;
                    System.Windows.Forms.Timer wait = new System.Windows.Forms.Timer();
                    wait.Interval = 100;
                    wait.Tick += (s, e) =>
                    {
                        if (CV.ProjectVar.IsLoadProject)
                        {
                            wait.Stop();
                            started.Set();
                        }
                    };
                    wait.Start();
                    Application.Run(service);
                }
                catch (Exception ex)
                {
                    m_StartError = ex;
                    started.Set();
                }
            });
            m_UiThread.SetApartmentState(ApartmentState.STA);
            m_UiThread.IsBackground = true;
            m_UiThread.Start();
            if (!started.WaitOne(TimeSpan.FromSeconds(90)) || m_StartError != null)
            {
                throw new InvalidOperationException("The program did not start", m_StartError);
            }
            Run(() =>
            {
                ToolAtStart = CV.DrawVar.MyDrawType;
                PagesAtStart = CV.DrawVar.BoardList.Count;
            });
        }

        /// <summary>The current page's objects.</summary>
        public static ShapeList Shapes
        {
            get { return CV.DrawVar.CurrentBoard.ShapeList; }
        }

        /// <summary>A new page, with the pointer as the tool.</summary>
        public void NewPage()
        {
            Run(() =>
            {
                CV.DrawVar.NewPage(true);
                CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
            });
        }

        /// <summary>
        /// Runs the step on the program's UI thread and waits for it; an exception comes back.
        /// </summary>
        public void Run(Action step)
        {
            Run<object>(() => { step(); return null; });
        }

        public T Run<T>(Func<T> step)
        {
            T result = default(T);
            Exception error = null;
            CV.s_frmPenService.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    result = step();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
            if (error != null)
            {
                throw new TargetInvocationException(error.Message, error);
            }
            return result;
        }

        /// <summary>
        /// Lets the UI thread work off its queue (timers, BeginInvoke) for a while.
        /// </summary>
        public void Settle(int milliseconds = 300)
        {
            Thread.Sleep(milliseconds);
            Run(() => Application.DoEvents());
        }

        /// <summary>
        /// Runs the step on the UI thread while the dialogs it opens modally are answered there:
        /// each visible form that one of the answers takes (the answer returns true) is answered,
        /// again on every tick while it stays open (a click before the dialog is ready is lost).
        /// Returns after the step has returned.
        /// </summary>
        public void RunAnswering(Action step, params Func<Form, bool>[] answers)
        {
            System.Windows.Forms.Timer watch = null;
            Run(() =>
            {
                watch = new System.Windows.Forms.Timer();
                watch.Interval = 100;
                watch.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                    {
                        answers.Any(answer => answer(dialog));
                    }
                };
                watch.Start();
            });
            try
            {
                Run(step);
            }
            finally
            {
                Run(() => watch.Dispose());
            }
        }

        public void RunAnswering<T>(Action step, Action<T> answer) where T : Form
        {
            RunAnswering(step, form =>
            {
                if (!(form is T))
                {
                    return false;
                }
                answer((T)form);
                return true;
            });
        }

        /// <summary>
        /// Mono shows a file dialog as its internal CommonDialog+DialogForm: the name goes in its
        /// one editable combo box and the accept button saves or opens.
        /// </summary>
        public static Func<Form, bool> FileDialogAnswer(string file)
        {
            return form =>
            {
                if (form.GetType().Name != "DialogForm")
                {
                    return false;
                }
                AllControls(form).OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                ((Button)form.AcceptButton).PerformClick();
                return true;
            };
        }

        /// <summary>
        /// Mono shows a message box as its internal MessageBox+MessageBoxForm.
        /// </summary>
        public static Func<Form, bool> MessageBoxAnswer(string button)
        {
            return form =>
            {
                if (form.GetType().Name != "MessageBoxForm")
                {
                    return false;
                }
                AllControls(form).OfType<Button>().Single(b => b.Text == button).PerformClick();
                return true;
            };
        }

        /// <summary>Calls a protected handler of a control (OnMouseDown, OnClick ...).</summary>
        public static void Raise(Control control, string handler, EventArgs e)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        public static Control[] AllControls(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }

        /// <summary>
        /// Presses, drags through the points and releases the left button on the mouse surface,
        /// the window that takes the pointer over the board.
        /// </summary>
        public void Drag(params Point[] points)
        {
            Run(() =>
            {
                frmMouseSurface surface = CV.s_frmMouseSurface;
                surface.frmMouseSurface_MouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, points[0].X, points[0].Y, 0));
                for (int i = 1; i < points.Length; i++)
                {
                    surface.frmMouseSurface_MouseMove(surface, new MouseEventArgs(MouseButtons.Left, 0, points[i].X, points[i].Y, 0));
                }
                Point last = points[points.Length - 1];
                surface.frmMouseSurface_MouseUp(surface, new MouseEventArgs(MouseButtons.Left, 1, last.X, last.Y, 0));
            });
        }

        /// <summary>
        /// The whole screen as the user sees it.
        /// </summary>
        public Bitmap Screenshot()
        {
            string file = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".png");
            Process.Start("import", "-window root " + file).WaitForExit();
            using (Bitmap shot = new Bitmap(file))
            {
                return new Bitmap(shot);
            }
        }

        /// <summary>A file of 16 zero bytes in the test folder, for media the stand-ins do not read.</summary>
        public string EmptyFile(string name)
        {
            string file = Path.Combine(Folder, name);
            File.WriteAllBytes(file, new byte[16]);
            return file;
        }

        /// <summary>The screen once the UI thread has worked off what it was given.</summary>
        public Bitmap Look()
        {
            Settle(400);
            return Screenshot();
        }

        public void Dispose()
        {
            // Closing a window logs out, which ends the whole process (and the test run with it).
            // Marking the logout as begun makes those calls return, so the windows just close.
            CV.ProjectVar.IsClose = true;
            // The touch-device check (at the start, and again whenever the mouse surface is shown)
            // repeats for five seconds on a thread of its own that calls into the mouse surface,
            // so the windows must outlive it.
            Thread.Sleep(Math.Max(0, 5600 - (Environment.TickCount - TouchManager.CheckTick)));
            Run(() =>
            {
                typeof(frmFishEyeMenu).GetField("logout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(CV.s_frmFishEyeMenu, true);
                Application.ExitThread();
            });
            m_UiThread.Join(TimeSpan.FromSeconds(30));
        }
    }
}
