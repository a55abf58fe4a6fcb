using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace JalvoLia.TypeEditors
{
    /// <summary>
    /// This is the basic code needed to create a custom type editor
    /// using a custom control in a dropdown list.
    /// </summary>
    public class UIListBoxEditor : System.Drawing.Design.UITypeEditor
    {
        #region Declarations
        private IWindowsFormsEditorService _wfes = null;
        private ListBox _control = null;
        private JalvoLia.Shared.CustomItemList _list = null;
        #endregion
 
        #region Methods
        /// <summary>
        /// Sets the editing Style to DropDown
        /// Do not over-ride if your control will NOT
        /// be shown in a dropdown list.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        /// <summary>
        /// - Displays the UI for value selection.
        /// - Instantiates the Control to be shown in the dropdown list
        /// - Returns the edited value.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the editor service there is no drop-down to show, so the value is returned
            // unchanged.
            _wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            
            if (_wfes == null)
            {
                return value;
            }

            // A null value has no list to show, so it is returned as is.
            if (value == null)
            {
                return value;
            }

            // The editor instance keeps its ListBox between edits, so the one from the previous
            // edit is disposed before a new one is built.
            if (_control != null)
            {
                _control.Dispose();
            }

            _control = new ListBox();
            _control.Name = "listbox1";
            _control.Font = new System.Drawing.Font("新細明體", 12);
            _control.BorderStyle = BorderStyle.None;
            _control.Dock = DockStyle.Fill;
            _control.SelectedIndexChanged += new EventHandler(ListItemSelected);

            // Throws InvalidCastException if the edited property is not a CustomItemList.
            _list = (JalvoLia.Shared.CustomItemList)value;

            _control.SelectionMode = _list.EnableMultiSelect ? SelectionMode.MultiSimple : SelectionMode.One;

            _control.Width = _list.Width;
            _control.Height = _list.Height;
          
            for (int i = 0; i < _list.Items.Count; i++)
            {
                _control.Items.Add(_list.Items[i]);
                // Index i matches the item just added, because items are appended in list order.
                _control.SetSelected(i, _list.Items[i].Selected);
            }

            // Blocks until CloseDropDown is called or the user dismisses the drop-down.
            _wfes.DropDownControl(_control);

            // Returns a new CustomItemList instance rather than the one passed in, rebuilt from
            // the control's current selection.
            RefreshList();

            value = _list;

            return value;
        }
        /// <summary>
        /// Clears and repopulates the custom list with the items in the control
        /// Deselects ALL items
        /// </summary>
        private void RefreshList()
        {
            JalvoLia.Shared.CustomItem item = null;

            // The new list keeps the old list's EnableMultiSelect, Height and Width; the arguments
            // go in that order.
            _list = new JalvoLia.Shared.CustomItemList(_list.EnableMultiSelect, _list.Height, _list.Width);

            for (int i = 0; i < _control.Items.Count; i++)
            {
                item = (JalvoLia.Shared.CustomItem)_control.Items[i];
                // The ListBox holds the same item objects as the old list, so this also changes
                // Selected on the items the caller passed in.
                item.Selected = _control.GetSelected(i);
                _list.Items.Add(item);
            }
        }
        /// <summary>
        /// Updates the selected state of the custom list items
        /// leaving the existing selected state
        /// </summary>
        private void RefreshList2()
        {
            // Sets Selected on the existing items in place, without building a new list.
            for (int i = 0; i < _control.Items.Count; i++)
            {
                JalvoLia.Shared.CustomItem item = (JalvoLia.Shared.CustomItem)_control.Items[i];
                item.Selected = _control.GetSelected(i);
              
            }
        }
        /// <summary>
        /// Closes the dropdown when the user clicks on an item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListItemSelected(object sender, EventArgs e)
        {
            // Any selection change ends the DropDownControl wait in EditValue, so one click closes
            // the drop-down.
            _wfes.CloseDropDown();
        }
        #endregion
        #region Con / Destructor
        public UIListBoxEditor()
        {

        }
        #endregion
    }
}
