using System;
using System.Drawing;
using System.Resources;

namespace ZenraNor
{
    /// <summary>
    /// The fish-eye menu settings ([FishEye] in Runtime.ini) and the menu icons. Without
    /// Runtime.ini the defaults stand: skin 0, medium size, magnification on, the bar docked and
    /// both corner menus open.
    /// </summary>
    public class FishEyeVariable
    {
        private static ResourceManager s_Icons;

        public int Skin { get; set; }

        /// <summary>
        /// 0 small, 1 medium, 2 large; any other value counts as the nearest of these.
        /// </summary>
        public int SkinSize { get; set; } = 1;

        public bool ShowFishEye { get; set; } = true;

        /// <summary>
        /// The floating tool stands in for the bottom bar, which then shows no face.
        /// </summary>
        public bool ShowFloating { get; set; }

        /// <summary>
        /// False starts the bottom menu collapsed (pushed out to the left).
        /// </summary>
        public bool LeftBottomMenu { get; set; } = true;

        /// <summary>
        /// False starts the right menu collapsed (pushed out at the top).
        /// </summary>
        public bool RightUpMenu { get; set; } = true;

        /// <summary>
        /// The side of a menu icon at rest: 32, 48 or 64 px for SkinSize 0, 1, 2.
        /// </summary>
        public int ItemWidth
        {
            get { return 32 + 16 * Math.Max(0, Math.Min(2, SkinSize)); }
        }

        /// <summary>
        /// A new copy of the icon: the picture named name_Skin, else name, else the blank
        /// placeholder. The caller owns (and may dispose) the bitmap.
        /// </summary>
        public Bitmap GetIcon(string name)
        {
            if (s_Icons == null)
            {
                s_Icons = new ResourceManager("ZenraNor.FishEyeIcons", typeof(FishEyeVariable).Assembly);
            }
            object icon = s_Icons.GetObject(name + "_" + Skin) ?? s_Icons.GetObject(name) ?? s_Icons.GetObject("blank");
            return new Bitmap((Bitmap)icon);
        }

        /// <summary>
        /// Where the centre line of the icons lies across a bar that is size px thick, counted
        /// from its inner edge (the top of the bottom bar, the left of the right menu). With
        /// medium icons a 180 px bar has its centre line at 146.
        /// </summary>
        public float CurY(int size)
        {
            return size - ItemWidth / 2f - 10f;
        }

        /// <summary>
        /// Reads Style, Size and Enable (which RuntimeVariable.SaveStatus writes back) and
        /// Floating, LeftBottomMenu and RightUpMenu; a missing key keeps its value. Like the rest
        /// of LoadStatus, a malformed value throws.
        /// </summary>
        public void LoadConfig(CINI ini)
        {
            string value = ini.ReadValue("FishEye", "Style", "");
            if (value.Length > 0) Skin = Convert.ToInt32(value);
            value = ini.ReadValue("FishEye", "Size", "");
            if (value.Length > 0) SkinSize = Convert.ToInt32(value);
            ShowFishEye = ReadBool(ini, "Enable", ShowFishEye);
            ShowFloating = ReadBool(ini, "Floating", ShowFloating);
            LeftBottomMenu = ReadBool(ini, "LeftBottomMenu", LeftBottomMenu);
            RightUpMenu = ReadBool(ini, "RightUpMenu", RightUpMenu);
        }

        private static bool ReadBool(CINI ini, string key, bool current)
        {
            string value = ini.ReadValue("FishEye", key, "");
            return value.Length > 0 ? Convert.ToBoolean(value) : current;
        }
    }
}
