namespace BrowseModeEnhance
{
    partial class dlgPlacemarkers
    {
        /// <summary>
        /// Selects the hotkey in the hotkey combo box.
        /// </summary>
        void SelectHotkeyID(int id)
        {
            // The control is looked up by name at run time, so a renamed control fails only when
            // this runs.
            dynamic cbID = myDialog["cbID"];
            cbID.selectedItem = cbID.FindData(id);
        }
    }
}
