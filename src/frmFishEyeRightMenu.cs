using System;
using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The tool palette down the right edge of the screen. It shows one of two lists: the pen
    /// list (selection, the three pens, pen colours, the eraser, fill, text box, stamp, cut, clear
    /// all and the way to the shapes) or the shape list (back to the pens, line, the shapes,
    /// return). Every item's Tag is a command of frmFishEyeMenu.ButtonBaseClick.
    /// </summary>
    public class frmFishEyeRightMenu : frmFishEyeForm
    {
        /// <summary>
        /// The colours offered beside the pens; a long press on one picks another colour.
        /// </summary>
        private static readonly Color[] PenColors = { Color.Black, Color.Red, Color.Blue, Color.Green };

        public frmFishEyeRightMenu()
        {
            Name = "frmFishEyeRightMenu";
            Text = Name;
        }

        public CFishEyeList FishPenList { get; set; }

        public CFishEyeList FishShapeList { get; set; }

        /// <summary>
        /// Builds both lists and shows the pen list, 200 px wide along the right edge of the
        /// screen. Of the three eraser items (each cycling the eraser width) only the one of the
        /// current width is shown. Colour items are named without digits, so choosing a colour
        /// draws with pen 1.
        /// </summary>
        public void InitMenu()
        {
            Size = new Size(200, Utilities.ScreenArea.Height);
            Location = new Point(Utilities.ScreenArea.Width - Width, 0);

            FishPenList = NewList("FishPenList", CFishEyeList.FishEyeFlag.RightCenter);
            AddItem(FishPenList, "btn_pointer", "frmFishEyeSubMenu.btn_pointer", "Selection", null);
            for (int i = 1; i <= 3; i++)
            {
                AddItem(FishPenList, "btn_pen" + i, "frmFishEyeSubMenu.btn_pen" + i, "FreeHand", null);
            }
            foreach (Color color in PenColors)
            {
                FishPenList.Add(new CFishEyeItem(Utilities.MergeColorImage(color), "btn_color_" + color.Name, Utilities.ColorMapping(color), "FreeHandColor", color, true));
            }
            int eraser = CV.DrawVar.CurrentEraser.EraserBold;
            for (int i = 1; i <= 3; i++)
            {
                AddItem(FishPenList, "btn_Eraser" + i, "frmFishEyeSubMenu.btn_Eraser" + i, "Eraser", null).Visible = i == eraser;
            }
            AddItem(FishPenList, "btn_fill", "frmFishEyeSubMenu.btn_fill", "Fill", null);
            AddItem(FishPenList, "btn_textbox", "frmFishEyeSubMenu.btn_textbox", "TextBox", null);
            AddItem(FishPenList, "btn_stamp", "frmFishEyeSubMenu.btn_stamp", "Stamp", null);
            AddItem(FishPenList, "btn_cutting", "frmFishEyeMenu.btn_cut", "Cut", null);
            AddItem(FishPenList, "btn_clearall", "frmFishEyeMenu.btn_clearall", "ClearAll", null);
            AddItem(FishPenList, "btn_pensetting", "frmFishEyeSubMenu.btn_pensetting", "BoxSetting", null);

            FishShapeList = NewList("FishShapeList", CFishEyeList.FishEyeFlag.RightCenter);
            AddItem(FishShapeList, "btn_penpattens", "frmFishEyeSubMenu.btn_penpatten", "BoxSetting", null);
            AddItem(FishShapeList, "btn_line", "frmFishEyeSubMenu.btn_Shape_Line", "DrawLine", null);
            foreach (CShape.ShapeType type in Enum.GetValues(typeof(CShape.ShapeType)))
            {
                if (type != CShape.ShapeType.Line)
                {
                    AddItem(FishShapeList, "btn_Shape_" + type, "frmFishEyeSubMenu.btn_Shape_" + type, "DrawShape", type);
                }
            }
            AddItem(FishShapeList, "btn_return", "frmFishEyeSubMenu.btn_return", "Return", null);

            FishEyeList = FishPenList;
            PaintBackGround();
        }

        /// <summary>
        /// "Shape" shows the shape list, anything else ("FreeHand") the pen list.
        /// </summary>
        public void ChangeFishEyeMenu(string name)
        {
            if (FishEyeList.CurrentItem != null)
            {
                FishEyeList.CurrentItem.Refresh();
                FishEyeList.CurrentItem = null;
            }
            FishEyeList = name == "Shape" ? FishShapeList : FishPenList;
            PaintBackGround();
        }
    }
}
