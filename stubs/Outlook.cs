// Stand-in for Outlook with the VSTO runtime, the members that OutlookEnhanceAddin calls: Outlook starts an add-in
// (its Startup), opens an item in an inspector window (a WinForms form) and shows the add-in's form regions in it;
// it creates mail and contact items and prints what a user would see when they are displayed. Also OutlookEnhance's
// Attachments shared object of Window-Eyes, which shows the attachments of the item in the active inspector.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
        olContactItem = 2,
    }

    public class Application
    {
        internal static Application Running;
        readonly List<Tools.Outlook.OutlookAddInBase> addIns = new List<Tools.Outlook.OutlookAddInBase>();
        readonly List<Inspector> inspectors = new List<Inspector>();

        public Application() { Running = this; }

        /// <summary>
        /// A fixed, settable version string in this stub; Outlook's Application.Version is
        /// read-only and reports the installed version.
        /// </summary>
        public string Version { get; set; } = "16.0.0.0";

        /// <summary>
        /// Gives the last inspector this stub opened, even after its window has closed, since the
        /// list is never trimmed; Outlook gives the topmost open inspector, or null when none is
        /// open.
        /// </summary>
        public Inspector ActiveInspector() => inspectors.LastOrDefault();

        /// <summary>
        /// Any item type other than mail or contact gives null in this stub, unlike Outlook, which
        /// also creates appointments, tasks and its other item types.
        /// </summary>
        public object CreateItem(OlItemType itemType) => itemType == OlItemType.olMailItem ? new MailItem() : itemType == OlItemType.olContactItem ? (object)new ContactItem() : null;

        // Outlook loads the add-in: the class that VSTO's runtime starts
        public void StartAddIn(Assembly addIn)
        {
            Type type = addIn.GetTypes().First(t => t.IsSubclassOf(typeof(Tools.Outlook.OutlookAddInBase)));
            var instance = (Tools.Outlook.OutlookAddInBase)Activator.CreateInstance(type, true);
            addIns.Add(instance);
            instance.Load(this);
        }

        // opens the item in an inspector window with the form regions of the add-ins
        public Inspector Display(object item)
        {
            var inspector = new Inspector(item);
            inspectors.Add(inspector);
            var regions = addIns.SelectMany(a => a.GetType().Assembly.GetTypes())
                .Where(t => typeof(Tools.Outlook.IFormRegionFactory).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => ((Tools.Outlook.IFormRegionFactory)Activator.CreateInstance(t, true)).CreateFormRegion(new FormRegion(inspector))).ToList();
            foreach (var region in regions)
            {
                region.Dock = DockStyle.Top;
                inspector.Window.Controls.Add(region);
            }
            inspector.Window.Shown += (s, e) => regions.ForEach(r => r.RaiseShowing());
            inspector.Window.FormClosed += (s, e) => regions.ForEach(r => r.RaiseClosed());
            inspector.Window.Show();
            return inspector;
        }
    }

    public class Inspector
    {
        readonly object item;
        public readonly Form Window;

        internal Inspector(object item)
        {
            this.item = item;
            Window = new Form { Text = "Meeting", Width = 860, Height = 640, StartPosition = FormStartPosition.Manual, Left = 0, Top = 0 };
        }

        public int Width => Window.ClientSize.Width;
        public int Height => Window.ClientSize.Height;
        public object CurrentItem() => item;
    }

    public class FormRegion
    {
        internal readonly Inspector inspector;

        internal FormRegion(Inspector inspector) { this.inspector = inspector; }
    }

    public class Attachments
    {
        internal readonly List<string> names;

        internal Attachments(List<string> names) { this.names = names; }

        public int Count => names.Count;
    }

    public class AppointmentItem
    {
        public string RequiredAttendees { get; set; }
        public string OptionalAttendees { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class MeetingItem
    {
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public DateTime SentOn { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }
        public List<string> AttachmentNames { get; } = new List<string>();
        public AppointmentItem Appointment { get; } = new AppointmentItem();

        /// <summary>
        /// A method in this stub; in Outlook, Attachments is a property of the item, and its
        /// collection has Item, Add and Remove as well as Count.
        /// </summary>
        public Attachments Attachments() => new Attachments(AttachmentNames);

        /// <summary>
        /// The AddToCalendar flag is ignored here; in Outlook, true also adds the appointment to
        /// the calendar.
        /// </summary>
        public AppointmentItem GetAssociatedAppointment(bool AddToCalendar) => Appointment;
    }

    public class MailItem
    {
        public string To { get; set; }

        /// <summary>
        /// Prints a line instead of opening an inspector window as Outlook does, and ignores Modal;
        /// ContactItem.Display below does the same.
        /// </summary>
        public void Display(object Modal) => WindowEyes.Host.Print("mail window opened: to " + To);
    }

    public class ContactItem
    {
        public string Email1Address { get; set; }
        public string FullName { get; set; }

        public void Display(object Modal) => WindowEyes.Host.Print("contact window opened: " + FullName + " <" + Email1Address + ">");
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    // what VSTO's runtime does for an Outlook add-in: the host item, then Initialize, then Startup
    public abstract class OutlookAddInBase
    {
        Interop.Outlook.Application host;

        public event EventHandler Startup;

        protected Factory Factory { get; } = new Factory();

        protected T GetHostItem<T>(Type type, string name) => (T)(object)host;

        protected virtual void Initialize() { }

        protected virtual void FinishInitialization() { }

        internal void Load(Interop.Outlook.Application application)
        {
            host = application;
            Initialize();
            FinishInitialization();
            Startup?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Factory
    {
        public FormRegionManifest CreateFormRegionManifest() => new FormRegionManifest();
    }

    public enum FormRegionType
    {
        Separate,
    }

    public class FormRegionManifest
    {
        public string FormRegionName { get; set; }
        public FormRegionType FormRegionType { get; set; }
        public bool ShowInspectorCompose { get; set; }
        public bool ShowReadingPane { get; set; }
        public string Title { get; set; }
    }

    public interface IFormRegionFactory
    {
        FormRegionBase CreateFormRegion(Interop.Outlook.FormRegion formRegion);
    }

    public class FormRegionBase : UserControl
    {
        readonly Interop.Outlook.FormRegion formRegion;

        public FormRegionBase(Factory factory, Interop.Outlook.FormRegion formRegion) { this.formRegion = formRegion; }

        public event EventHandler FormRegionShowing;
        public event EventHandler FormRegionClosed;

        public object OutlookItem => formRegion.inspector.CurrentItem();

        internal void RaiseShowing() => FormRegionShowing?.Invoke(this, EventArgs.Empty);
        internal void RaiseClosed() => FormRegionClosed?.Invoke(this, EventArgs.Empty);
    }
}

namespace OutlookEnhance
{
    // OutlookEnhance's Window-Eyes script offers this shared object
    public class Attachments
    {
        public void Show()
        {
            var item = Microsoft.Office.Interop.Outlook.Application.Running?.ActiveInspector()?.CurrentItem() as Microsoft.Office.Interop.Outlook.MeetingItem;
            WindowEyes.Host.Print("attachments: " + (item == null ? "no item" : string.Join(", ", item.AttachmentNames)));
        }
    }
}
