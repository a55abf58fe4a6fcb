using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The menu down the left edge of the screen, made only when the IRS functions are on
    /// (CV.ProjectVar.UsingIRSFunc): its item opens the grading book, where the answers of the
    /// class are collected.
    /// </summary>
    public class frmFishEyeLeftMenu : frmFishEyeForm
    {
        public frmFishEyeLeftMenu()
        {
            Name = "frmFishEyeLeftMenu";
            Text = Name;
        }

        /// <summary>
        /// Builds the list, 200 px wide along the left edge of the screen.
        /// </summary>
        public void InitMenu()
        {
            Size = new Size(200, Utilities.ScreenArea.Height);
            Location = Point.Empty;
            FishEyeList = NewList("FishLeftList", CFishEyeList.FishEyeFlag.LeftCenter);
            AddItem(FishEyeList, "btn_rfmath", "frmFishEyeMenu.btn_rfmath", "Grading", null);
            PaintBackGround();
        }
    }
}
