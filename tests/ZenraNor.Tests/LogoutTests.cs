using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// Logout ends the whole process, so the program that logs out runs in a process of its own:
    /// this test assembly started again with "logout" and a folder.
    /// </summary>
    public class LogoutTests
    {
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "logout")
            {
                ProgramFixture program = new ProgramFixture(args[1]);
                File.WriteAllText(Path.Combine(CV.RuntimeVar.ObneVexTemp, "left-over.tmp"), "");
                program.Drag(new Point(300, 300), new Point(400, 340), new Point(500, 420));
                // Closing the toolbar asks the same, and Cancel keeps the program open.
                program.RunAnswering(() => CV.s_frmFishEyeMenu.Close(), ProgramFixture.MessageBoxAnswer("Cancel"));
                if (program.Run(() => CV.s_frmFishEyeMenu.IsDisposed))
                {
                    return 1;
                }
                // Logout asks whether to save the changed board, and Save asks for the file.
                program.RunAnswering(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Logout"),
                    ProgramFixture.MessageBoxAnswer("Yes"), ProgramFixture.FileDialogAnswer(Path.Combine(args[1], "lesson.nxb")));
            }
            return 1;
        }

        [Fact]
        public void ClosingAsksToSaveCancelKeepsTheProgramAndLogoutSavesCleansTheTempFolderAndEnds()
        {
            string folder = Path.Combine(Path.GetTempPath(), "zenranor-logout-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "temp"));
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Assembly.GetExecutingAssembly().Location + "\" logout \"" + folder + "\"");
            start.UseShellExecute = false;
            using (Process child = Process.Start(start))
            {
                Assert.True(child.WaitForExit(120000));
                Assert.NotEqual(1, child.ExitCode);
            }
            Assert.True(File.Exists(Path.Combine(folder, "lesson.nxb")));
            Assert.False(Directory.Exists(Path.Combine(folder, "temp")));
        }
    }
}
