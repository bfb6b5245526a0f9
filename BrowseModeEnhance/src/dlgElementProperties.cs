/*
 * Manages one element-properties dialog, built from an XML dialog definition through the
 * WindowEyes application object. DialogProc receives control and dialog events and starts each
 * handled one on a Task, so the work runs outside the callback. When the dialog is created, and
 * when the advanced checkbox is clicked, the INI setting and Program.advancedOptions drive
 * ShowHide. ShowHide resizes the details box and calls LoadElement, which calls LoadStyles only
 * when advanced is on. A non-null myDialog means a dialog is open, and dialogClosing resets it so
 * the next ShowDialog builds a new dialog.
 */
using System;
using System.Linq;
using WindowEyes;
using System.Threading.Tasks;

namespace BrowseModeEnhance
{
    class dlgElementProperties
    {
        public Dialog myDialog;
        
        public dlgElementProperties()
        {
        }

        /// <summary>
        /// This function Shows the element properties dialog. This function ahould be called to activate the dialog.
        /// </summary>
        public void ShowDialog()
        {
            // An existing dialog is restored, activated and focused instead of a second one being
            // created.
            if (myDialog != null)
            {
                myDialog.Window.Status = WindowStatus.wsNormal;
                myDialog.Window.Activate();
                myDialog.Window.Focus();
                return;
            }
            // DialogProc becomes the callback, and the returned Dialog is kept so later calls
            // reuse it.
            myDialog = Program.myWindowEyes.weapp.Dialog(Program.myWindowEyes.myXMLFile, "dlgElementProperties", DialogProc, null);
        }

        /// <summary>
        /// This function is the dialog's callback function.
        /// </summary>
        private bool DialogProc(Dialog dObj, DialogEvent dEvent, string dId, Control dControl, Object parm)
        {
            bool handled = false;
            // An event whose id matches one of these cases returns here, whether handled or not,
            // so the dialog-level checks below only see other ids.
            switch (dId)
            {
                case "btnClose":
                    if (dEvent == DialogEvent.buttonClicked)
                    {
                        // The handler runs on a Task, so the callback can return true at once
                        // without waiting for the close.
                        Task.Factory.StartNew(() => { btnCloseClicked(dControl); });
                        handled = true;
                    }
                    return handled;

                case "chkAdvanced":
                    if (dEvent == DialogEvent.checkboxClicked)
                    {
                        Task.Factory.StartNew(() => { chkShowAdvancedClicked(dControl); });
                        handled = true;
                    }
                    return handled;
                case "lvStyles":
                    if (dEvent == DialogEvent.listviewFocus)
                    {
                        Task.Factory.StartNew(() => { lvStylesFocused(dControl); });
                        handled = true;
                    }
                    return handled;
            }

            //Switch for dialog events (events not related to a control)...
            if(dEvent == DialogEvent.dialogCreated){
                Task.Factory.StartNew(() => { dialogCreated(); });
                handled = true;
            }
            if (dEvent == DialogEvent.dialogClosing)
            {
                Task.Factory.StartNew(() => { dialogClosing(); });
                handled = true;
            }
            return handled;
        }
        /// <summary>
        /// This function handles the creation event of the Dialog.
        /// </summary>
        private void dialogCreated()
        {
            try
            {
                if (myDialog != null)
                {
                    // Reads options/elementPropertiesShowAdvanced from the INI file, with false as
                    // the default, and converts it to bool for the checkbox.
                    myDialog["chkAdvanced"].Checked = 
                                System.Convert.ToBoolean(Program.myWindowEyes.weapp[Program.myWindowEyes.myINIFile]["options", "elementPropertiesShowAdvanced", false]);
                    // Copying the checkbox into Program.advancedOptions lets ShowHide, LoadElement
                    // and LoadStyles all read the same flag.
                    Program.advancedOptions = System.Convert.ToBoolean(myDialog["chkAdvanced"].Checked);
                    ShowHide();
                
                
                }
            }
            catch (Exception exp)
            {
                MyDebug.Exception(exp);
            }
        }
        /// <summary>
        /// This function handles dialog spesific show and hide options.
        /// </summary>
        private void ShowHide()
        {
            myDialog["lblStyles"].Visible = Program.advancedOptions;
            myDialog["lblStyles"].Enabled = Program.advancedOptions;
            myDialog["lvStyles"].Visible = Program.advancedOptions;
            myDialog["lvStyles"].Enabled = Program.advancedOptions;
            // The details box gets 230 when the styles list is shown and 470 when the list is
            // hidden, so it fills the space the list leaves.
            myDialog["txtDetails"].Height = Program.advancedOptions ? 230 : 470;
            myDialog["txtDetails"].SelectionStart = 0;
            myDialog["txtDetails"].SelectionEnd = 0;
            LoadElement();
        }
        /// <summary>
        /// This function loads the current element informatoin into the dialog.
        /// </summary>
        private void LoadElement()
        {
            try
            {
                // If getting or wrapping the current browse-mode element throws, the exception is
                // logged, the text is left as it was, and the redraw below still runs.
                Element e = new Element(Program.myWindowEyes.FocusedWindow.BrowseMode2.CurrentElement);
                myDialog["txtDetails"].Text = e.ToString();
                myDialog["txtDetails"].SelectionStart = 0;
                myDialog["txtDetails"].SelectionEnd = 0;
                if (Program.advancedOptions) LoadStyles();

                e = null;

            }
            catch (Exception exp)
            {
                MyDebug.Exception(exp);
            }
            myDialog.Window.Redraw();

        }

        /// <summary>
        /// This function loads the styles of the element.
        /// </summary>
        private void LoadStyles()
        {
            // The list is cleared first, so each reload or checkbox toggle replaces the rows
            // instead of adding duplicates.
            myDialog["lvStyles"].Clear();
            if (Program.myWindowEyes.FocusedWindow.BrowseMode2 != null)
            {
                if (Program.myWindowEyes.FocusedWindow.BrowseMode2.CurrentElement != null)
                {
                    ListView lv = myDialog["lvStyles"];
                    // Each known style name is queried, and null or empty values are skipped, so
                    // only styles with a value get a row. The try inside the loop keeps one
                    // failing name from stopping the rest.
                    foreach (string s in StyleNames.styles)
                    {
                        try
                        {
                            string value = Convert.ToString(Program.myWindowEyes.FocusedWindow.BrowseMode2.CurrentElement.get_Style(s));
                            if (!string.IsNullOrEmpty(value))
                            {
                                dynamic ListItem = lv.NewItem();
                                ListItem.Text[0] = s;
                                // The item is inserted at the current count, which appends it
                                // after the existing rows, before its value column is set.
                                ListItem.Insert(lv.items.Count);
                                ListItem.Text[1] = value;
                            }
                        } catch (Exception exp)
                        {
                            MyDebug.Exception(exp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function handles the close event raised when the dialog is closing.
        /// </summary>
        private void dialogClosing()
        {
            // Clears lastFocusedWindow along with myDialog, so both are reset when the dialog goes
            // away.
            Program.myWindowEyes.lastFocusedWindow = null;
            myDialog = null;
        }

        /// <summary>
        /// This function is the event handler for the button's click event.
        /// </summary>
        private void btnCloseClicked(Control sender)
        {
            myDialog.Close();
        }

        /// <summary>
        /// This is the event handler for chkShowAdvanced checkbox.
        /// </summary>
        private void chkShowAdvancedClicked(Control sender)
        {
            CheckBox checkBox = (CheckBox)sender;
            // Convert.ToInt32 stores the checked state as 0 or 1, the same key that dialogCreated
            // reads back.
            Program.myWindowEyes.weapp[Program.myWindowEyes.myINIFile]["options", "elementPropertiesShowAdvanced", false] = Convert.ToInt32(checkBox.Checked);
            Program.advancedOptions = Convert.ToBoolean(checkBox.Checked);
            ShowHide();
        }

        /// <summary>
        /// This function handles lvStyles focused event.
        /// </summary>
        private void lvStylesFocused(Control sender)
        {
            ListView lv = (ListView)sender;
            // Only when nothing is selected and the list has items does this give focus to
            // Item(1).
            if(lv.items.Selected.Count == 0 && lv.items.Count > 0)
            {
                lv.items.Item(1).Focused = true;
            }
        }
    }
}
