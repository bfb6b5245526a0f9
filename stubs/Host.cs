// Stand-in for the running Window-Eyes: reads host commands from standard input, one a line, once the program's
// message loop runs, and prints what a user would hear and see. Work that the program starts from Window-Eyes'
// calls runs on a scheduler that knows when all of it is done or waiting, so each command's output is complete
// before the next command is read. The commands are listed in the README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WindowEyes
{
    static class Host
    {
        static bool started;
        static System.Windows.Forms.Control ui;
        static readonly Queue<Action> events = new Queue<Action>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<Menu> menus = new List<Menu>();
        static readonly AppScheduler scheduler = new AppScheduler();
        internal static Window FocusedWindow = new Window();

        internal static void Start()
        {
            if (started) return;
            started = true;
            System.Windows.Forms.Application.Idle += Ready;
            SharedObjects.Running.Set("com.GWMicro.GWToolkit.StandardHelpDialog", new GWToolkit.StandardHelpDialog());
            SharedObjects.Running.Set("com.GWMicro.GWToolkit.CheckForUpdate", new GWToolkit.CheckForUpdate());
            VirtualView.VirtualView.Start();
            SharedObjects.Running.Set("com.ElviLia.OutlookEnhance.Attachments", new OutlookEnhance.Attachments());
        }

        static void Ready(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Idle -= Ready;
            ui = new System.Windows.Forms.Control();
            ui.CreateControl();
            IntPtr handle = ui.Handle;
            new Thread(ReadCommands) { IsBackground = true }.Start();
        }

        internal static void Print(string text)
        {
            lock (Console.Out)
            {
                Console.Out.WriteLine(text.Replace("\r\n", "\n"));
                Console.Out.Flush();
            }
        }

        internal static readonly AutoResetEvent spoken = new AutoResetEvent(false);
        static bool awaitSpeech;

        /// <summary>
        /// A running Window-Eyes speaks the text aloud; this stub only prints it. It also sets the
        /// spoken signal, which releases ReadCommands when a notification bar is waiting for speech
        /// before the next command is read.
        /// </summary>
        internal static void Speak(string text)
        {
            Print("speak: " + text);
            spoken.Set();
        }

        internal static void Queue(Action a)
        {
            lock (events) events.Enqueue(a);
        }

        internal static Menu AddMenu(Menu m)
        {
            lock (menus) menus.Add(m);
            return m;
        }

        internal static void OpenDialog(Dialog d)
        {
            lock (dialogs) dialogs.Add(d);
            Print("dialog opened: " + d.title);
        }

        internal static bool CloseDialog(Dialog d)
        {
            lock (dialogs)
                if (!dialogs.Remove(d)) return false;
            Print("dialog closed: " + d.title);
            return true;
        }

        static Dialog TopDialog
        {
            get { lock (dialogs) return dialogs.LastOrDefault(); }
        }

        static Application[] Apps
        {
            get { lock (Application.attached) return Application.attached.ToArray(); }
        }

        static void ReadCommands()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Print("> " + line);
                if (line == "quit") break;
                string command = line;
                Run(() => Execute(command));
                if (awaitSpeech) spoken.WaitOne(10000);
                awaitSpeech = false;
            }
            Run(() => { foreach (var app in Apps) app.ClientInformation.RaiseShutdown(); });
        }

        // runs one piece of Window-Eyes' work for the program, then the events it queued, each when all is settled
        static void Run(Action a)
        {
            Task.Factory.StartNew(a, CancellationToken.None, TaskCreationOptions.None, scheduler);
            while (true)
            {
                scheduler.WaitSettled();
                lock (events)
                {
                    if (events.Count == 0) return;
                    a = events.Dequeue();
                }
                Task.Factory.StartNew(a, CancellationToken.None, TaskCreationOptions.None, scheduler);
            }
        }

        static void Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg1 = words.Length > 1 ? words[1] : string.Empty, rest = words.Length > 2 ? words[2] : string.Empty;
            try
            {
                switch (words[0])
                {
                    case "page":
                        string path = Path.GetFullPath(rest.Split(' ')[0]);
                        string url = rest.Contains(" ") ? rest.Substring(rest.IndexOf(' ') + 1) : new Uri(path).AbsoluteUri;
                        var classes = new Dictionary<string, string> { { "ie", "Internet Explorer_Server" }, { "mozilla", "MozillaContentWindowClass" }, { "chrome", "Chrome_RenderWidgetHostHWND" } };
                        FocusedWindow = new Window(classes[arg1]) { BrowseMode2 = new BrowseMode2(path, url, arg1) };
                        Print("page: " + url);
                        break;
                    case "window":
                        FocusedWindow = new Window(arg1);
                        break;
                    case "goto":
                        FocusedWindow.BrowseMode2.GoTo(line.Substring(5).Trim());
                        Apps[0].Speech.Speak(FocusedWindow.BrowseMode2.Line);
                        break;
                    case "next":
                    case "prior":
                        FocusedWindow.BrowseMode2.Move(words[0] == "next" ? 1 : -1);
                        Apps[0].Speech.Speak(FocusedWindow.BrowseMode2.Line);
                        break;
                    case "hotkey":
                        var id = (HotkeyID)Enum.Parse(typeof(HotkeyID), arg1);
                        int parameter = rest.Length > 0 ? int.Parse(rest) : 0;
                        if (Apps.Select(app => app.RaiseHotkey(id, parameter)).ToList().Contains(true)) break;
                        if (id == HotkeyID.hkLine) Apps[0].ExecuteHotkey(id, null); // Window-Eyes' own action
                        else Print("hotkey not taken: " + arg1);
                        break;
                    case "menu":
                        foreach (var m in menus.ToArray()) m.proc(m, arg1);
                        break;
                    case "help":
                        foreach (var app in Apps)
                        {
                            object help = app.ClientInformation.ScriptHelp;
                            if (help is Delegate) ((Delegate)help).DynamicInvoke();
                            else if (help != null) app.Speech.Speak(help.ToString());
                        }
                        break;
                    case "toolkit":
                        SharedObjects.Running.Set("com.GWMicro.GWToolkit.StandardHelpDialog", arg1 == "load" ? new GWToolkit.StandardHelpDialog() : null);
                        SharedObjects.Running.Set("com.GWMicro.GWToolkit.CheckForUpdate", arg1 == "load" ? new GWToolkit.CheckForUpdate() : null);
                        break;
                    case "notificationbar":
                        ShowNotificationBar(line.Substring(words[0].Length).Split('|'));
                        break;
                    case "call":
                        CallSharedObject(arg1, rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        break;
                    case "element":
                        AddElement(line.Substring(8).Trim());
                        break;
                    case "form":
                        ShowForm(line.Substring(5).Trim());
                        break;
                    case "clipboard":
                        var image = System.Drawing.Image.FromFile(Path.GetFullPath(arg1));
                        Invoke(() => System.Windows.Forms.Clipboard.SetImage(image));
                        break;
                    case "virtualview":
                        VirtualView.VirtualView.Command(arg1, rest);
                        break;
                    case "show":
                        ShowDialog();
                        break;
                    default:
                        DialogCommand(words[0], arg1, rest);
                        break;
                }
            }
            catch (Exception e)
            {
                Print("host command failed: " + e.Message);
            }
        }

        // a notification bar in the active window: a text, whose message IEEnhance reads from its AccessKey, and
        // buttons (NAME or NAME=STATUS); it raises the system alert as a win event and as a UI Automation event, and
        // the host reads the next command once something has been spoken (at most 10 s later)
        internal static void ShowNotificationBar(string[] parts)
        {
            var bar = new Window("Frame Notification Bar", Apps[0].ActiveWindow);
            var text = bar.element.Add(new UIAutomationClient.UIElement(UIAutomationClient.UIA_ControlTypeIds.UIA_TextControlTypeId));
            text[UIAutomationClient.UIA_PropertyIds.UIA_AccessKeyPropertyId] = parts[0].Trim();
            foreach (string button in parts.Skip(1).Select(b => b.Trim()))
                bar.element.Add(new UIAutomationClient.UIElement(UIAutomationClient.UIA_ControlTypeIds.UIA_ButtonControlTypeId, button.Split('=')[0]))
                    [UIAutomationClient.UIA_PropertyIds.UIA_ItemStatusPropertyId] = button.Contains("=") ? button.Substring(button.IndexOf('=') + 1) : "";
            Print("notification bar: " + string.Join(" | ", parts.Select(p => p.Trim())));
            spoken.Reset();
            awaitSpeech = true;
            NotifyWinEvent(EVENT_SYSTEM_ALERT, new IntPtr(bar.Handle), OBJID_CLIENT, 0);
            UIAutomationClient.CUIAutomation.RaiseAutomationEvent(UIAutomationClient.UIA_EventIds.UIA_SystemAlertEventId, bar.element);
        }

        const uint EVENT_SYSTEM_ALERT = 2;
        const int OBJID_CLIENT = -4;

        /// <summary>
        /// Windows exports NotifyWinEvent from user32.dll, but this stub loads it from
        /// libwinapi.so. The event number and object id below are the usual Win32 values, so
        /// whatever listens for the alert sees the same event it would see on Windows.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libwinapi.so")]
        static extern void NotifyWinEvent(uint eventType, IntPtr hwnd, int idObject, int idChild);

        // a text element in the focused window: NAME [LEFT TOP RIGHT BOTTOM] [offscreen]
        static void AddElement(string spec)
        {
            string[] words = spec.Split(' ');
            int numbers = Enumerable.Reverse(words).TakeWhile(w => int.TryParse(w, out _) || w == "offscreen").Count();
            var element = FocusedWindow.element.Add(new UIAutomationClient.UIElement(UIAutomationClient.UIA_ControlTypeIds.UIA_TextControlTypeId, string.Join(" ", words.Take(words.Length - numbers))));
            int[] rect = words.Skip(words.Length - numbers).Where(w => w != "offscreen").Select(int.Parse).ToArray();
            if (rect.Length == 4)
                element[UIAutomationClient.UIA_PropertyIds.UIA_BoundingRectanglePropertyId] = new UIAutomationClient.tagRECT { left = rect[0], top = rect[1], right = rect[2], bottom = rect[3] };
            element[UIAutomationClient.UIA_PropertyIds.UIA_IsOffscreenPropertyId] = words.Contains("offscreen");
        }

        static System.Windows.Forms.Form form;
        internal static int FormHandle => ((IntPtr)Invoke(() => form.Handle)).ToInt32();

        // a real window on the screen (under Xvfb) that shows the text in large letters, run by the program's
        // message loop
        static void ShowForm(string text)
        {
            Invoke(() =>
            {
                form?.Close();
                form = new System.Windows.Forms.Form { Text = "Form", Width = 900, Height = 200, StartPosition = System.Windows.Forms.FormStartPosition.Manual, Left = 20, Top = 20, BackColor = System.Drawing.Color.White };
                form.Controls.Add(new System.Windows.Forms.Label { Text = text, Dock = System.Windows.Forms.DockStyle.Fill, ForeColor = System.Drawing.Color.Black, Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 28) });
                form.Show();
                form.Refresh();
                return null;
            });
            Print("form: " + text);
        }

        // runs the work on the thread of the program's message loop
        static object Invoke(Func<object> work)
        {
            Interlocked.Increment(ref scheduler.invoking);
            try
            {
                return ui.Invoke(work);
            }
            finally
            {
                Interlocked.Decrement(ref scheduler.invoking);
            }
        }

        static void Invoke(Action work) => Invoke(() => { work(); return null; });

        // what another script does with a shared object: reads a property, sets it (with a value), or calls a method
        // (with its arguments; numbers are passed as int), and prints what comes back
        static void CallSharedObject(string name, string[] args)
        {
            object so = SharedObjects.Running.Get(name, 0);
            if (so == null)
            {
                Print("no shared object: " + name);
                return;
            }
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase;
            object[] values = args.Skip(1).Select(a => int.TryParse(a, out int n) ? (object)n : a).ToArray();
            var property = so.GetType().GetProperty(args[0], flags);
            if (property != null && values.Length == 1)
            {
                property.SetValue(so, values[0]);
                return;
            }
            object result = property != null ? property.GetValue(so) : so.GetType().GetMethod(args[0], flags).Invoke(so, values);
            if (result != null) Print(args[0] + ": " + result);
        }

        static void ShowDialog()
        {
            var d = TopDialog;
            if (d == null)
            {
                Print("no dialog");
                return;
            }
            Print("dialog: " + d.title);
            foreach (var c in d.controls.Where(c => c.Visible))
                Print("  " + c.id + " (" + c.type + (c.Enabled ? "" : ", disabled") + (c.Default ? ", default" : "") + "): " + (c.Shown ?? "").Replace("\r\n", "\n").Replace("\n", "\n    "));
        }

        // press, type, choose, select and focus act on a control of the dialog on top, as a user would
        static void DialogCommand(string verb, string controlId, string text)
        {
            var d = TopDialog;
            Control c = d?[controlId];
            if (c == null || !c.Enabled || !c.Visible)
            {
                Print(c == null ? "no such control: " + controlId : controlId + " is disabled");
                return;
            }
            switch (verb)
            {
                case "press":
                    if (c is CheckBox)
                    {
                        if (c.type == "radiobutton")
                            foreach (var radio in d.controls.Where(r => r.type == "radiobutton")) ((CheckBox)radio).Checked = radio == c;
                        else
                            ((CheckBox)c).Checked = ((CheckBox)c).Checked != CheckState.csChecked;
                    }
                    d.Raise(c, (int)DialogEvent.buttonClicked);
                    break;
                case "type":
                    c.Text = text;
                    d.Raise(c, (int)DialogEvent.editboxUpdate);
                    break;
                case "choose":
                    var combo = (ComboBox)c;
                    combo.selectedItem = combo.entries.FindIndex(e => e.Key == text);
                    d.Raise(c, (int)DialogEvent.comboboxSelectionChange);
                    break;
                case "select":
                    var list = (ListViewControl)c;
                    for (int i = 0; i < list.rows.Count; i++) list.rows[i].Selected = i == int.Parse(text) - 1;
                    d.Raise(c, (int)DialogEvent.listviewItemChanged, int.Parse(text) - 1);
                    break;
                case "focus":
                    var old = d.focused;
                    d.focused = c;
                    if (old != null && old != c) d.Raise(old, FocusEvent(old.type, false));
                    d.Raise(c, FocusEvent(c.type, true));
                    break;
                default:
                    Print("unknown host command: " + verb);
                    break;
            }
        }

        static int FocusEvent(string type, bool focus)
        {
            switch (type)
            {
                case "editbox": return (int)(focus ? DialogEvent.editboxFocus : DialogEvent.editboxBlur);
                case "combobox": return (int)(focus ? DialogEvent.comboboxFocus : DialogEvent.comboboxBlur);
                case "listview": return (int)(focus ? DialogEvent.listviewFocus : DialogEvent.listviewBlur);
                default: return (int)(focus ? DialogEvent.buttonFocus : DialogEvent.buttonBlur);
            }
        }

        // runs each task on a thread of its own, and tells when every one has ended or is waiting (other than for the
        // message loop's thread)
        class AppScheduler : TaskScheduler
        {
            readonly List<Thread> threads = new List<Thread>();
            internal int invoking;

            protected override void QueueTask(Task task)
            {
                var thread = new Thread(() =>
                {
                    TryExecuteTask(task);
                    lock (threads) threads.Remove(Thread.CurrentThread);
                }) { IsBackground = true };
                lock (threads) threads.Add(thread);
                thread.Start();
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

            protected override IEnumerable<Task> GetScheduledTasks() => Enumerable.Empty<Task>();

            bool Busy
            {
                get { lock (threads) return invoking > 0 || threads.Any(t => (t.ThreadState & ThreadState.WaitSleepJoin) == 0); }
            }

            public void WaitSettled()
            {
                for (int calm = 0; calm < 3; calm = Busy ? 0 : calm + 1) Thread.Sleep(10);
            }
        }
    }
}
