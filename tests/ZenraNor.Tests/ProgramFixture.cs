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
    /// temporary folder first. Tests run their steps on the UI thread through Run.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zenranor-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Thread m_UiThread;
        private readonly Stopwatch m_Age = Stopwatch.StartNew();
        private Exception m_StartError;

        /// <summary>
        /// The tool and page count the program started with, taken before any test ran.
        /// </summary>
        public DrawVariable.DrawingType ToolAtStart;
        public int PagesAtStart;

        public ProgramFixture()
        {
            Directory.CreateDirectory(Folder);
            CV.RuntimeVar.ObneVexData = Path.Combine(Folder, "data");
            CV.RuntimeVar.ObneVexTemp = Path.Combine(Folder, "temp") + Path.DirectorySeparatorChar;
            CV.RuntimeVar.SystemTempPath = Path.Combine(Folder, "systemtemp");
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
        /// Answers the next form of type T that opens (a dialog the step below shows modally),
        /// on the UI thread, while the step runs. Returns after the step has returned.
        /// </summary>
        public void RunAnswering<T>(Action step, Action<T> answer) where T : Form
        {
            System.Windows.Forms.Timer watch = null;
            Run(() =>
            {
                watch = new System.Windows.Forms.Timer();
                watch.Interval = 100;
                watch.Tick += (s, e) =>
                {
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (dialog != null)
                    {
                        watch.Stop();
                        answer(dialog);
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

        public void Dispose()
        {
            // Closing a window logs out, which ends the whole process (and the test run with it).
            // Marking the logout as begun makes those calls return, so the windows just close.
            CV.ProjectVar.IsClose = true;
            // The start's touch-device check repeats for five seconds on a thread of its own that
            // calls into the mouse surface, so the windows must outlive it.
            Thread.Sleep((int)Math.Max(0, 8000 - m_Age.ElapsedMilliseconds));
            Run(() =>
            {
                typeof(frmFishEyeMenu).GetField("logout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(CV.s_frmFishEyeMenu, true);
                Application.ExitThread();
            });
            m_UiThread.Join(TimeSpan.FromSeconds(30));
        }
    }
}
