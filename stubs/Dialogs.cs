// Stand-in for Window-Eyes' dialogs: built in memory from the app's XML, they raise the app's DialogProc with
// Window-Eyes' event codes when host commands press, type into, choose or select their controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace WindowEyes
{
    public class Dialog
    {
        readonly string id;
        readonly Func<Dialog, DialogEvent, string, Control, object, bool> proc;
        readonly object param;
        internal readonly List<Control> controls = new List<Control>();
        internal string title;
        internal Control focused;

        public Window Window { get; } = new Window();
        public object EventInfo { get; private set; }

        Dialog(string id, Func<Dialog, DialogEvent, string, Control, object, bool> proc, object param)
        {
            this.id = id;
            this.proc = proc;
            this.param = param;
        }

        internal static Dialog Open(XmlElement language, string id, Func<Dialog, DialogEvent, string, Control, object, bool> proc, object param)
        {
            var xml = (XmlElement)language.SelectSingleNode(".//dialog[@id='" + id + "']");
            var d = new Dialog(id, proc, param) { title = xml.ChildNodes.OfType<XmlText>().Select(t => t.Value.Trim()).FirstOrDefault() };
            foreach (XmlElement c in xml.SelectNodes(".//*[@id]"))
            {
                Control control = c.Name == "listview" ? new ListViewControl() : c.Name == "combobox" ? new ComboBox()
                    : c.Name == "checkbox" || c.Name == "radiobutton" ? new CheckBox() : new Control();
                control.id = c.GetAttribute("id");
                control.type = c.Name;
                control.dialog = d;
                control.Text = c.InnerText.Trim();
                if (control is CheckBox) ((CheckBox)control).Checked = c.GetAttribute("checked") == "1";
                d.controls.Add(control);
            }
            d.focused = d.controls.FirstOrDefault(c => c.type != "static");
            Host.OpenDialog(d);
            Host.Queue(() => d.proc(d, DialogEvent.dialogCreated, d.id, null, d.param));
            return d;
        }

        public dynamic this[string controlId]
        {
            get { return controls.FirstOrDefault(c => c.id == controlId); }
            set { if (controlId == "Text") title = value; }
        }

        public void Close()
        {
            if (Host.CloseDialog(this))
                Host.Queue(() => proc(this, DialogEvent.dialogClosing, id, null, param));
        }

        internal void Raise(Control control, int dialogEvent, object eventInfo = null)
        {
            EventInfo = eventInfo;
            proc(this, (DialogEvent)dialogEvent, control.id, control, param);
        }
    }

    public class Control
    {
        internal string id, type;
        internal Dialog dialog;

        public virtual string Text { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool Default { get; set; }
        public int Height { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionEnd { get; set; }
        public bool Focused => dialog.focused == this;
        public void Focus() => dialog.focused = this;

        internal virtual string Shown => Text;
    }

    public class CheckBox : Control
    {
        CheckState state;

        // Window-Eyes takes a boolean or a CheckState, and gives a CheckState
        public dynamic Checked
        {
            get { return state; }
            set { state = (CheckState)Convert.ToInt32(value); }
        }

        internal override string Shown => (state == CheckState.csChecked ? "[x] " : "[ ] ") + Text;
    }

    public class ComboBox : Control
    {
        internal readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public int selectedItem { get; set; } = -1;
        public void Clear() => entries.Clear();
        public void Add(string text, object data) => entries.Add(new KeyValuePair<string, object>(text, data));
        public int FindData(object data) => entries.FindIndex(e => Equals(e.Value, data));
        public dynamic Data => selectedItem >= 0 && selectedItem < entries.Count ? entries[selectedItem].Value : null;

        public override string Text
        {
            get { return selectedItem >= 0 && selectedItem < entries.Count ? entries[selectedItem].Key : string.Empty; }
            set { }
        }

        internal override string Shown => Text + " (" + string.Join(", ", entries.Select(e => e.Key)) + ")";
    }

    public class ListViewControl : Control, ListView
    {
        internal readonly List<ListViewRow> rows = new List<ListViewRow>();

        public ListViewItems items => new ListViewRows(rows);
        public void Clear() => rows.Clear();
        public ListViewItem NewItem() => new ListViewRow(this);

        internal override string Shown => string.Concat(rows.Select((r, i) =>
            "\n" + (i + 1) + ". " + (r.Selected ? "* " : "") + string.Join(" | ", r.Text.TakeWhile(t => t != null))));
    }

    public class ListViewRow : ListViewItem
    {
        readonly ListViewControl list;

        public ListViewRow(ListViewControl list) { this.list = list; }

        public string[] Text = new string[8];
        public int Data { get; set; }
        public bool Focused { get; set; }
        public bool Selected { get; set; }
        public int index => list.rows.IndexOf(this);
        public void Insert(int position) => list.rows.Insert(Math.Min(position, list.rows.Count), this);
    }

    public class ListViewRows : ListViewItems
    {
        readonly List<ListViewRow> rows;

        public ListViewRows(List<ListViewRow> rows) { this.rows = rows; }

        public int Count => rows.Count;
        public ListViewItems Selected => new ListViewRows(rows.Where(r => r.Selected).ToList());
        public ListViewItem Item(int index) => rows[index - 1];
        public IEnumerator GetEnumerator() => rows.GetEnumerator();
    }
}
