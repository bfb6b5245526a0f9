/*
 * Drives a Window-Eyes dialog that lists placemarkers and lets the user add, update, delete and
 * jump to them. ShowDialog builds the dialog from an XML resource and passes DialogProc as the
 * callback. DialogProc hands each control event to a handler that runs on its own task. The
 * handlers share three fields: myDialog (null while closed), tmpPlacemarker (the entry being
 * edited) and initialAdd. They read and change Program.placemarkers, serialize after every change,
 * reload the list view, and then recompute which controls are enabled and which button is the
 * default.
 */
using System;
using WindowEyes;

namespace BrowseModeEnhance
{
    partial class dlgPlacemarkers
    {
        /// <summary>
        /// The dialog while it is open. ShowDialog uses it to choose between reactivating and
        /// creating, and dialogClosing sets it back to null.
        /// </summary>
        public Dialog myDialog = null;
        /// <summary>
        /// The entry the form is editing. It is replaced by a fresh entry after an add or update,
        /// by the selected entry when a row is picked, and by the target entry on a jump.
        /// </summary>
        public Placemarker tmpPlacemarker = null;

        /// <summary>
        /// Set by ShowDialog just before the dialog is created and cleared at the end of
        /// dialogCreated. UpdateEnabled ORs it in, so the edit controls stay enabled while the form
        /// first fills.
        /// </summary>
        private bool initialAdd = false;

        public dlgPlacemarkers()
        {
            try
            {
                // Prepares a blank entry with the next free ID and hotkey ID, so the form can add
                // it right away.
                tmpPlacemarker = new Placemarker();
                tmpPlacemarker.ID = Program.placemarkers.GetNextID();
                tmpPlacemarker.HotkeyID = Program.placemarkers.GetNextHotkeyID();
                tmpPlacemarker.AppliesTo = Enums.pmAppliesTo.webpage;
                // AppliesTo was set to webpage on the line above, so Value here takes the Webpage
                // value.
                tmpPlacemarker.Value = tmpPlacemarker.AppliesTo == Enums.pmAppliesTo.webpage ? tmpPlacemarker.Webpage : tmpPlacemarker.Domain;
            }
            catch (Exception e)
            {
                // A failure is only logged, which can leave tmpPlacemarker null or partly set.
                MyDebug.Exception(e);
            }
        }

        public void ShowDialog()
        {
            // A second call does not create another dialog. It restores the existing window to
            // normal status, then activates and focuses it.
            if (myDialog != null)
            {
                myDialog.Window.Status = WindowStatus.wsNormal;
                myDialog.Window.Activate();
                myDialog.Window.Focus();
                return;
            }
            // Set before the dialog exists so that UpdateEnabled keeps the edit controls enabled
            // until dialogCreated finishes.
            initialAdd = true;
            // Loads the "dlgPlacemarkers" layout from the XML file and routes its events to
            // DialogProc.
            myDialog = Program.myWindowEyes.weapp.Dialog(Program.myWindowEyes.myXMLFile, "dlgPlacemarkers", DialogProc);
        }

        /// <summary>
        /// Matches first on the control id, then on the event. Each handled case starts a task and
        /// returns at once, so the work runs off the callback. The method returns true only for
        /// those cases. Ids that do not match fall to the default branch, which handles only the
        /// dialog-level created and closing events.
        /// </summary>
        bool DialogProc(Dialog dObj, DialogEvent dEvent, string dId, Control dControl, object parm)
        {
            bool Handled = false;

            switch (dId)
            {
                case "txtName":
                    switch (dEvent)
                    {
                        case DialogEvent.editboxUpdate:
                            System.Threading.Tasks.Task.Factory.StartNew(() => txtNameUpdate(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "cbID":
                    switch (dEvent)
                    {
                        case DialogEvent.comboboxSelectionChange:
                            System.Threading.Tasks.Task.Factory.StartNew(() => cbIDSelectionChange(dControl));
                            Handled = true;
                            break;
                        case DialogEvent.comboboxBlur:
                            System.Threading.Tasks.Task.Factory.StartNew(() => cbIDBlur(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "btnAdd":
                    switch (dEvent)
                    {
                        case DialogEvent.buttonClicked:
                            System.Threading.Tasks.Task.Factory.StartNew(() => btnAddClicked(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "btnJumpTo":
                    switch (dEvent)
                    {
                        case DialogEvent.buttonClicked:
                            System.Threading.Tasks.Task.Factory.StartNew(() => btnJumpToClicked(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "btnDelete":
                    switch (dEvent)
                    {
                        case DialogEvent.buttonClicked:
                            System.Threading.Tasks.Task.Factory.StartNew(() => btnDeleteClicked(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "btnClose":
                    switch (dEvent)
                    {
                        case DialogEvent.buttonClicked:
                            System.Threading.Tasks.Task.Factory.StartNew(() => btnCloseClicked(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "chkShowAll":
                    switch (dEvent)
                    {
                        case DialogEvent.checkboxClicked:
                            System.Threading.Tasks.Task.Factory.StartNew(() => chkShowAllClicked(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                case "lvPlacemarkers":
                    switch (dEvent)
                    {
                        case DialogEvent.listviewItemChanged:
                            // Read here, during the callback, so the task gets the value captured
                            // while this event was being processed.
                            object eventInfo = dObj.EventInfo;
                            System.Threading.Tasks.Task.Factory.StartNew(() => lvPlacemarkersItemChanged(dControl, eventInfo));
                            Handled = true;
                            break;
                        case DialogEvent.listviewFocus:
                            System.Threading.Tasks.Task.Factory.StartNew(() => lvPlacemarkersFocused(dControl));
                            Handled = true;
                            break;
                    }
                    break;
                default:
                    switch (dEvent)
                    {
                        case DialogEvent.dialogClosing:
                            System.Threading.Tasks.Task.Factory.StartNew(() => dialogClosing());
                            Handled = true;
                            break;
                        case DialogEvent.dialogCreated:
                            System.Threading.Tasks.Task.Factory.StartNew(() => dialogCreated());
                            Handled = true;
                            break;
                    }
                    break;
            }

            return Handled;
        }

        /// <summary>
        /// Fills the name box, enables Add only when the name is non-empty, lists the entries for
        /// the current URL, then builds the hotkey combo. The list must be loaded first because
        /// LoadHotkeyIDs checks the list rows and the selection.
        /// </summary>
        void dialogCreated()
        {
            try
            {
                // Does nothing when myDialog is null.
                if (myDialog != null)
                {
                    myDialog["txtName"].Text = tmpPlacemarker.Name;
                    myDialog["btnAdd"].Enabled = tmpPlacemarker.Name.Length > 0;

                    LoadPlacemarkers(false);

                    LoadHotkeyIDs();

                    initialAdd = false;
                }
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        /// <summary>
        /// Offers each digit 0 to 9 that no listed row uses, plus the selected row's own digit,
        /// then a NONE entry whose data is 100. Example: rows use 2 and 5, and the row with 5 is
        /// selected; the combo gets 0,1,3,4,5,6,7,8,9 and NONE.
        /// </summary>
        void LoadHotkeyIDs()
        {
            dynamic cbID = myDialog["cbID"];
            cbID.Clear();
            for (int h = 0; h < 10; h++)
            {
                if (!HotkeyIDExists(h) || GetSelectedHotkeyID() == h)
                {
                    cbID.Add(h.ToString(), h);
                }
            }
            cbID.Add(Program.myWindowEyes.myStrings("NONE"), 100);
            // With rows present but none selected, it selects combo index 1 and stops. Otherwise
            // it selects the item whose data is GetSelectedHotkeyID(), which is 100 (NONE) when no
            // single row resolves.
            if (myDialog["lvPlacemarkers"].items != null && myDialog["lvPlacemarkers"].items.Selected.Count == 0)
            {
                cbID.selectedItem = 1;
                return;
            }
            cbID.selectedItem = cbID.FindData(GetSelectedHotkeyID());
        }

        /// <summary>
        /// Clearing myDialog makes the next ShowDialog create a new dialog instead of reactivating
        /// a closed one.
        /// </summary>
        void dialogClosing()
        {
            Program.myWindowEyes.lastFocusedWindow = null;
            myDialog = null;
        }

        void txtNameUpdate(Control sender)
        {
            if (myDialog != null)
            {
                // Add stays enabled only while the name box holds text.
                myDialog["btnAdd"].Enabled = sender.Text.Length > 0;
            }
        }

        /// <summary>
        /// When focus leaves the combo, checks tmpPlacemarker.HotkeyID against the listed rows. If
        /// another row already uses it, the method shows a message with the combo text in place of
        /// %1, reselects that hotkey in the combo, and stores the selected row's hotkey back into
        /// the entry. It then returns focus to the combo and disables Add. If there is no clash,
        /// Add is enabled.
        /// </summary>
        void cbIDBlur(Control sender)
        {
            try
            {
                if (tmpPlacemarker != null)
                {
                    if (HotkeyIDExists(tmpPlacemarker.HotkeyID) && tmpPlacemarker.HotkeyID != GetSelectedHotkeyID())
                    {
                        string msg = ((string)Program.myWindowEyes.myStrings("PLACEMARKER_EXISTS")).Replace("%1", myDialog["cbID"].Text);
                        General.MsgBox(msg, myDialog.Window);
                        SelectHotkeyID(tmpPlacemarker.HotkeyID);
                        tmpPlacemarker.HotkeyID = GetSelectedHotkeyID();
                        myDialog["cbID"].Focus();
                        myDialog["btnAdd"].Enabled = false;
                    }
                    else
                    {
                        myDialog["btnAdd"].Enabled = true;
                    }
                }
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        /// <summary>
        /// Any new selection enables Add. The clash check waits for the blur event or for Add
        /// itself.
        /// </summary>
        void cbIDSelectionChange(Control sender)
        {
            myDialog["btnAdd"].Enabled = true;
        }

        /// <summary>
        /// Returns the hotkey of the one selected row, found through the placemarker ID stored in
        /// its Data. It returns 100 when zero or several rows are selected or the lookup fails.
        /// Item(1) is used as the first selected item here and elsewhere.
        /// </summary>
        int GetSelectedHotkeyID()
        {
            int id = 100;
            ListViewItems items = ((ListView)myDialog["lvPlacemarkers"]).items;
            if (items != null)
            {
                items = items.Selected;
                if (items.Count == 1)
                {
                    ListViewItem item = items.Item(1);
                    if (item != null)
                    {
                        Placemarker pm = Program.placemarkers.GetPlacemarkerByID((int)item.Data);
                        if (pm != null)
                        {
                            id = pm.HotkeyID;
                        }
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// Rebuilds the list from Program.placemarkers.entries. When showAll is false, it keeps
        /// only entries matching the current URL. The columns are the hotkey (NONE above 9), the
        /// name, AppliesTo and the value. Data holds the entry ID, which every other handler uses
        /// to find the entry again.
        /// </summary>
        void LoadPlacemarkers(bool showAll)
        {
            try
            {
                ListView lv = (ListView)myDialog["lvPlacemarkers"];
                lv.Clear();

                if (Program.placemarkers != null && Program.placemarkers.entries != null)
                {
                    foreach (Placemarker pm in Program.placemarkers.entries)
                    {
                        // The current URL is fetched again for each entry inside the loop.
                        string cUrl = General.GetCurrentUrl();
                        if (pm.MatchesWebpageOrDomain(cUrl) || showAll)
                        {
                            // Each row has its own try, so one failing entry is logged and the
                            // rest are still listed.
                            try
                            {
                                dynamic item = lv.NewItem();
                                item.Text[0] = pm.HotkeyID <= 9 ? System.Convert.ToString(pm.HotkeyID) : Program.myWindowEyes.myStrings("NONE");
                                // The row is appended at the end after its first column is set.
                                // The other columns and Data are filled after insertion.
                                item.Insert(lv.items.Count);
                                item.Text[1] = pm.Name;
                                item.Text[2] = pm.AppliesTo.ToString();
                                item.Text[3] = pm.Value;
                                item.Data = pm.ID;
                            }
                            catch (Exception e)
                            {
                                MyDebug.Exception(e);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        /// <summary>
        /// True when no row is selected. In that case Add creates a new entry instead of updating
        /// one.
        /// </summary>
        bool IsAdding()
        {
            return myDialog["lvPlacemarkers"].items.Selected.Count == 0;
        }

        /// <summary>
        /// Copies the form into tmpPlacemarker and rejects a hotkey already used by a listed row
        /// other than the selected one. Otherwise it appends the entry or updates the selected one.
        /// It then starts a fresh entry, saves, reloads with the Show All state, clears the name,
        /// refreshes the controls and focuses the list.
        /// </summary>
        void btnAddClicked(Control sender)
        {
            try
            {
                tmpPlacemarker.Name = myDialog["txtName"].Text;
                tmpPlacemarker.HotkeyID = myDialog["cbID"].Data;
                // The webpage radio button decides AppliesTo, and that choice then picks Webpage
                // or Domain for Value.
                tmpPlacemarker.AppliesTo = (CheckState)myDialog["rbtnWebpage"].Checked == CheckState.csChecked ? Enums.pmAppliesTo.webpage : Enums.pmAppliesTo.domain;
                tmpPlacemarker.Value = tmpPlacemarker.AppliesTo == Enums.pmAppliesTo.webpage ? tmpPlacemarker.Webpage : tmpPlacemarker.Domain;
                if (HotkeyIDExists(tmpPlacemarker.HotkeyID) && tmpPlacemarker.HotkeyID != GetSelectedHotkeyID())
                {
                    string msg = ((string)Program.myWindowEyes.myStrings("PLACEMARKER_EXISTS")).Replace("%1", myDialog["cbID"].Text);
                    General.MsgBox(msg, myDialog.Window);
                    // On a clash, focus goes back to the name box and nothing is saved.
                    myDialog["txtName"].Focus();
                    return;
                }
                if (IsAdding())
                {
                    // A new entry records the browse-mode placemarker path of the focused window.
                    // The path is set only when BrowseMode2 is not null.
                    BrowseMode2 bm = Program.myWindowEyes.FocusedWindow.BrowseMode2;
                    if (bm != null)
                    {
                        tmpPlacemarker.Path = bm.Placemarker;
                    }
                    Program.placemarkers.entries.Add(tmpPlacemarker);
                }
                else
                {
                    ListViewItem lvItem = myDialog["lvPlacemarkers"].items.Selected.Item(1);
                    int id = lvItem.Data;
                    // Finds the stored entry by the row's ID and passes it to Update together with
                    // the edited copy.
                    Placemarker pm = Program.placemarkers.entries.Find(item => item.ID == id);
                    Program.placemarkers.Update(pm, tmpPlacemarker);
                }
                // A new blank entry with the next IDs, so the next Add does not reuse the one just
                // stored.
                tmpPlacemarker = new Placemarker { ID = Program.placemarkers.GetNextID(), HotkeyID = Program.placemarkers.GetNextHotkeyID() };
                Program.placemarkers.Serialize();
                LoadPlacemarkers((CheckState)myDialog["chkShowAll"].Checked == CheckState.csChecked);
                myDialog["txtName"].Text = string.Empty;
                UpdateEnabled();
                UpdateDefaultButton();
                myDialog["lvPlacemarkers"].Focus();
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        /// <summary>
        /// Takes the entry behind the selected row and closes the dialog. Only then does it set the
        /// focused window's browse-mode placemarker to that entry's path. A failure at that step,
        /// such as no browse mode, is logged.
        /// </summary>
        void btnJumpToClicked(Control sender)
        {
            ListView lv = (ListView)myDialog["lvPlacemarkers"];
            ListViewItem lvItem = lv.items.Selected.Item(1);
            int id = lvItem.Data;
            tmpPlacemarker = Program.placemarkers.entries.Find(item => item.ID == id);
            myDialog.Close();
            try
            {
                Program.myWindowEyes.FocusedWindow.BrowseMode2.Placemarker = tmpPlacemarker.Path;
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        /// <summary>
        /// Removes the entry behind the selected row, saves and reloads the list. Focus then goes
        /// to the list if rows remain, or to Close if the list is empty.
        /// </summary>
        void btnDeleteClicked(Control sender)
        {
            try
            {
                ListView lv = (ListView)myDialog["lvPlacemarkers"];
                var item = lv.items.Selected.Item(1);
                int id = item.Data;
                Program.placemarkers.entries.Remove(Program.placemarkers.GetPlacemarkerByID(id));
                Program.placemarkers.Serialize();
                LoadPlacemarkers((CheckState)myDialog["chkShowAll"].Checked == CheckState.csChecked);
                UpdateEnabled();
                UpdateDefaultButton();
                if (myDialog["lvPlacemarkers"].items.Count > 0)
                {
                    myDialog["lvPlacemarkers"].Focus();
                    return;
                }
                myDialog["btnClose"].Focus();
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        void btnCloseClicked(Control sender)
        {
            myDialog.Close();
        }

        /// <summary>
        /// Reloads the list, showing every entry while the box is checked and only those for the
        /// current URL otherwise.
        /// </summary>
        void chkShowAllClicked(Control sender)
        {
            LoadPlacemarkers(((CheckBox)sender).Checked == CheckState.csChecked);
        }

        /// <summary>
        /// Acts only when exactly one row is selected and its index equals the event info. It then
        /// loads that entry into the form, relabels Add as Update, sets the radio pair and rebuilds
        /// the hotkey combo so the entry's own digit is offered. The control states and default
        /// button are refreshed in every case.
        /// </summary>
        void lvPlacemarkersItemChanged(Control sender, dynamic EventInfo)
        {
            try
            {
                ListView lv = (ListView)sender;
                if (lv.items != null && lv.items.Selected.Count == 1)
                {
                    ListViewItem item = lv.items.Selected.Item(1);
                    if (item != null && item.index == EventInfo)
                    {
                        tmpPlacemarker = Program.placemarkers.GetPlacemarkerByID(item.Data);
                        myDialog["txtName"].Text = tmpPlacemarker.Name;
                        SelectHotkeyID(tmpPlacemarker.HotkeyID);
                        myDialog["btnAdd"].Text = Program.myWindowEyes.myStrings("UPDATE_ENTRY");
                        if (tmpPlacemarker.AppliesTo == Enums.pmAppliesTo.webpage)
                        {
                            myDialog["rbtnWebpage"].Checked = true;
                            myDialog["rbtnDomain"].Checked = false;
                        }
                        else
                        {
                            myDialog["rbtnWebpage"].Checked = false;
                            myDialog["rbtnDomain"].Checked = true;
                        }
                        LoadHotkeyIDs();
                    }
                }
                UpdateEnabled();
                UpdateDefaultButton();
            }
            catch (Exception e)
            {
                MyDebug.Exception(e);
            }
        }

        /// <summary>
        /// When the list gains focus with rows but no selection, its first row receives focus.
        /// </summary>
        void lvPlacemarkersFocused(Control sender)
        {
            ListView lv = (ListView)sender;
            if (lv.items.Selected.Count == 0 && lv.items.Count > 0)
            {
                lv.items.Item(1).Focused = true;
            }
        }

        /// <summary>
        /// Here isAdding is true when exactly one row is selected. Delete and Jump To need that.
        /// The edit controls and Add are enabled with that selection or while initialAdd is set.
        /// </summary>
        void UpdateEnabled()
        {
            ListView lv = (ListView)myDialog["lvPlacemarkers"];
            ListViewItems lvItems = lv.items.Selected;
            var isAdding = lvItems != null && lvItems.Count == 1;
            myDialog["btnDelete"].Enabled = isAdding;
            myDialog["btnJumpTo"].Enabled = isAdding;
            myDialog["txtName"].Enabled = isAdding || initialAdd;
            myDialog["cbID"].Enabled = isAdding || initialAdd;
            myDialog["btnAdd"].Enabled = isAdding || initialAdd;
            myDialog["rbtnWebpage"].Enabled = isAdding || initialAdd;
            myDialog["rbtnDomain"].Enabled = isAdding || initialAdd;
        }

        /// <summary>
        /// With the list focused, Jump To is the default when exactly one row is selected and Close
        /// otherwise. With an edit control focused, Add is the default. In every other case, Close
        /// is.
        /// </summary>
        void UpdateDefaultButton()
        {
            ListView lv = (ListView)myDialog["lvPlacemarkers"];
            if (lv.Focused)
            {
                if (lv.items.Selected.Count == 1)
                {
                    myDialog["btnAdd"].Default = false;
                    myDialog["btnJumpTo"].Default = true;
                    myDialog["btnClose"].Default = false;
                }
                else
                {
                    myDialog["btnAdd"].Default = false;
                    myDialog["btnJumpTo"].Default = false;
                    myDialog["btnClose"].Default = true;
                }
                return;
            }
            if (myDialog["txtName"].Focused || myDialog["cbID"].Focused || myDialog["rbtnWebpage"].Focused || myDialog["rbtnDomain"].Focused)
            {
                myDialog["btnAdd"].Default = true;
                myDialog["btnJumpTo"].Default = false;
                myDialog["btnClose"].Default = false;
                return;
            }
            myDialog["btnAdd"].Default = false;
            myDialog["btnJumpTo"].Default = false;
            myDialog["btnClose"].Default = true;
        }

        /// <summary>
        /// Scans the rows currently in the list (Item is indexed from 1 to Count) and looks up each
        /// entry by ID. It returns true at the first hotkey match. Only visible rows are checked,
        /// so with Show All off, entries for other pages are not compared.
        /// </summary>
        bool HotkeyIDExists(int id)
        {
            bool exists = false;
            ListView lv = (ListView)myDialog["lvPlacemarkers"];
            if (lv != null && lv.items != null && lv.items.Count > 0)
            {
                for (int i = 1; i <= lv.items.Count; i++)
                {
                    ListViewItem item = lv.items.Item(i);
                    Placemarker pm = Program.placemarkers.GetPlacemarkerByID((int)item.Data);
                    if (pm != null && pm.HotkeyID == id)
                    {
                        exists = true;
                        break;
                    }
                }
            }
            return exists;
        }
    }
}
