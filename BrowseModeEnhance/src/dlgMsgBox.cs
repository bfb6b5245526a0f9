using System;
using System.Threading;
using System.Threading.Tasks;
using WindowEyes;

namespace BrowseModeEnhance
{
    class dlgMsgBox
    {
        public WindowEyes.Dialog myDialog;
        private string msg = string.Empty;
        /// <summary>
        /// This starts unsignalled. ShowDialog waits on it and dialogClosing sets it.
        /// </summary>
        private ManualResetEvent mre = new ManualResetEvent(false);
        private Window owner;
        public dlgMsgBox(string _msg, WindowEyes.Window _owner)
        {
            msg = _msg;
            owner = _owner;
        }
        /// <summary>
        /// Show dialog and join current thread wait until user close dialog.
        /// </summary>
        public void ShowDialog(string msg, WindowEyes.Window owner)
        {
            // If the box is already open, it is brought forward and this caller also waits for
            // that box to close.
            if (myDialog != null)
            {
                myDialog.Window.Status = WindowStatus.wsNormal;
                myDialog.Window.Activate();
                myDialog.Window.Focus();
            }
            else
            {
                // Reset before creating, so a signal left from an earlier close does not release
                // the wait at once.
                mre.Reset();
                myDialog = Program.myWindowEyes.weapp.Dialog(Program.myWindowEyes.myXMLFile, "dlgMsgBox", DialogProc, msg, owner);
            }
            // This blocks the calling thread until dialogClosing signals from its pool task.
            mre.WaitOne();
        }
        /// <summary>
        /// This method will be called by window eyes when dialog event triggerred.
        /// </summary>
        private bool DialogProc(Dialog dObj, DialogEvent dEvent, string dId, Control dControl, Object msg)
        {
            bool handled = false;
            // btnClose is tested first, so dialog-level events are only checked when the id is
            // something else.
            if (dId == "btnClose")
            {
                if (dEvent == DialogEvent.buttonClicked)
                {
                    Task.Factory.StartNew(() => { btnCloseClicked(dControl); });
                    handled = true;
                }
            }
            else if (dEvent == DialogEvent.dialogCreated)
            {
                Task.Factory.StartNew(() => { dialogCreated(); });
                handled = true;
            }
            else if (dEvent == DialogEvent.dialogClosing)
            {
                Task.Factory.StartNew(() => { dialogClosing(); });
                handled = true;
            }
            return handled;
        }
        // All method called from window eyes should use Task.Factory.StartNew, instead of called directly.

        /// <summary>
        /// called when windows eyes gen dialog event -- dialogCreated.
        /// </summary>
        private void dialogCreated()
        {
            if (myDialog != null)
            {
                myDialog["Text"] = Program.myWindowEyes.myStrings["Script_Name"];
                // The label shows the message given to the constructor.
                myDialog["lblMsg"].Text = msg;
            }
        }

        /// <summary>
        /// called when windows eyes gen dialog event -- dialogClosing.
        /// </summary>
        private void dialogClosing()
        {
            // This releases the waiting ShowDialog. Clearing myDialog lets the next call create a
            // new box and reset the event.
            mre.Set();
            myDialog = null;
        }

        /// <summary>
        /// called when 'close' button is pressed.
        /// </summary>
        private void btnCloseClicked(Control sender)
        {
            myDialog.Close();
        }
    }
}
