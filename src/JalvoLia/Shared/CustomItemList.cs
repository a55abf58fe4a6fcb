using System;
using System.Collections.Generic;

namespace JalvoLia.Shared
{
    /// <summary>
    /// The list of CustomItem a property holds for UIListBoxEditor, with the size of the drop-down
    /// that edits it and whether more than one item may be selected.
    /// </summary>
    public class CustomItemList
    {
        public List<CustomItem> Items = new List<CustomItem>();
        public bool EnableMultiSelect;
        public int Height;
        public int Width;

        public CustomItemList(bool enableMultiSelect, int height, int width)
        {
            EnableMultiSelect = enableMultiSelect;
            Height = height;
            Width = width;
        }
    }
}
