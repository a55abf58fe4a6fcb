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

        /// <summary>The pen drawing itself is in DrawingTests.</summary>
        [Fact]
        public void StartBuildsTheMenusAndSurfacesOnOnePageWithThePen()
        {
            program.Run(() =>
            {
                Assert.True(CV.s_frmFishEyeMenu.Visible);
                Assert.True(CV.s_frmFishEyeRightMenu.Visible);
                Assert.True(CV.s_frmDrawSurface.Visible);
                Assert.NotNull(CV.s_frmMouseSurface);
            });
            Assert.Equal(1, program.PagesAtStart);
            Assert.Equal(DrawVariable.DrawingType.FreeHand, program.ToolAtStart);
        }
    }
}
