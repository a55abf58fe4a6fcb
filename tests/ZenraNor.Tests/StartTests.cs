using System.Drawing;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        private readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void StartBuildsTheMenusAndSurfacesAndThePenDrawsOnTheBoard()
        {
            program.Run(() =>
            {
                Assert.True(CV.s_frmFishEyeMenu.Visible);
                Assert.True(CV.s_frmFishEyeRightMenu.Visible);
                Assert.True(CV.s_frmDrawSurface.Visible);
                Assert.NotNull(CV.s_frmMouseSurface);
            });
            // A new document starts on one page with the pen.
            Assert.Equal(1, program.PagesAtStart);
            Assert.Equal(DrawVariable.DrawingType.FreeHand, program.ToolAtStart);
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick("FreeHand"));
            int before = program.Run(() => CV.DrawVar.CurrentBoard.ShapeList.Count);
            program.Drag(new Point(300, 300), new Point(340, 320), new Point(380, 360), new Point(420, 380));
            program.Run(() => ObneVexCore.FreeHandCore());
            program.Run(() =>
            {
                Assert.Equal(before + 1, CV.DrawVar.CurrentBoard.ShapeList.Count);
                Assert.IsType<CStroke>(CV.DrawVar.CurrentBoard.ShapeList[CV.DrawVar.CurrentBoard.ShapeList.Count - 1]);
            });
        }
    }
}
