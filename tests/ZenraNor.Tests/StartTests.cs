using System.Drawing;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// Started by PowerPoint's running slide show (Main's SlideShow argument), the start puts
        /// the show's document on the first page and joins the show: its slide's note board shows
        /// with the document's control bar, and a slide change brings that board back. The show is
        /// ended with slide-show mode off again, which returns to the page instead of logging out.
        /// </summary>
        [Fact]
        public void SlideShowStartJoinsTheRunningShowAndFollowsItsSlideChanges()
        {
            CDoc show = program.Run(() =>
            {
                CV.ProjectVar.IsSlideShow = true;
                try
                {
                    CV.s_frmFishEyeMenu.InitPage(null);
                }
                finally
                {
                    CV.ProjectVar.IsSlideShow = false;
                }
                CBoard first = CV.DrawVar.BoardList.Single();
                CDoc document = Assert.IsType<CDoc>(first.ShapeList.Single());
                Assert.Same(document, CV.ProjectVar.DocumentObject);
                Assert.Same(document.BoardList.Single(), CV.DrawVar.CurrentBoard);
                Assert.Same(first, CV.DrawVar.CurrentBoard.ParentBoard);
                Assert.True(document.ControlBar.Visible);
                return document;
            });
            // The bar's first button, the plain grey of the placeholder art, is seen whole:
            // drawing the others leaves it be.
            Rectangle button = program.Run(() =>
            {
                Rectangle r = ((DrawButton)typeof(frmDoc).GetField("btn_monitor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(show.ControlBar)).Bounds;
                r.Offset(show.ControlBar.Location);
                return r;
            });
            Bitmap shot = program.Look();
            Assert.All(Enumerable.Range(button.Left + 3, button.Width - 6), x => Assert.Equal(Color.FromArgb(216, 216, 216), shot.GetPixel(x, button.Top + button.Height / 2)));
            program.Run(() =>
            {
                CV.DrawVar.GotoPage(CV.DrawVar.BoardList.Single());
                show.NextPage();
                Assert.Same(show.BoardList[0], CV.DrawVar.CurrentBoard);
                show.Stop();
            });
            for (int i = 0; i < 50 && program.Run(() => show.ControlBar != null); i++)
            {
                program.Settle(100);
            }
            program.Run(() => Assert.Null(CV.ProjectVar.DocumentObject));
        }
    }
}
