// Stand-in for Windows' UI Automation client (UIAutomationClient's CUIAutomation) over the stand-in desktop: the
// windows that Window-Eyes' stand-in creates (WindowEyes.Window) and the elements that host commands put in them.
// Conditions, FindAll, tree walkers, cache requests and automation events work on that tree; property, control
// type and event ids are UI Automation's own numbers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UIAutomationClient
{
    public static class UIA_PropertyIds
    {
        public const int UIA_BoundingRectanglePropertyId = 30001;
        public const int UIA_ControlTypePropertyId = 30003;
        public const int UIA_NamePropertyId = 30005;
        public const int UIA_AccessKeyPropertyId = 30007;
        public const int UIA_ClassNamePropertyId = 30012;
        public const int UIA_IsControlElementPropertyId = 30016;
        public const int UIA_IsContentElementPropertyId = 30017;
        public const int UIA_NativeWindowHandlePropertyId = 30020;
        public const int UIA_IsOffscreenPropertyId = 30022;
        public const int UIA_ItemStatusPropertyId = 30026;
    }

    public static class UIA_ControlTypeIds
    {
        public const int UIA_ButtonControlTypeId = 50000;
        public const int UIA_EditControlTypeId = 50004;
        public const int UIA_TextControlTypeId = 50020;
        public const int UIA_SplitButtonControlTypeId = 50031;
        public const int UIA_WindowControlTypeId = 50032;
        public const int UIA_PaneControlTypeId = 50033;
    }

    public static class UIA_EventIds
    {
        public const int UIA_SystemAlertEventId = 20023;
    }

    public interface IUIAutomationCondition
    {
    }

    public class CUIAutomation
    {
        static readonly List<Tuple<int, UIElement, TreeScope, IUIAutomationEventHandler>> handlers = new List<Tuple<int, UIElement, TreeScope, IUIAutomationEventHandler>>();

        public IUIAutomationElement ElementFromHandle(IntPtr hwnd) => WindowEyes.Window.Find(hwnd.ToInt32())?.element;

        public IUIAutomationCondition CreatePropertyCondition(int propertyId, object value) => new Condition(e => Equals(e.GetCurrentPropertyValue(propertyId), value));

        public IUIAutomationCondition CreateOrConditionFromArray(IUIAutomationCondition[] conditions) => new Condition(e => conditions.Any(c => ((Condition)c).Matches(e)));

        public IUIAutomationCondition CreateAndCondition(IUIAutomationCondition condition1, IUIAutomationCondition condition2) => new Condition(e => ((Condition)condition1).Matches(e) && ((Condition)condition2).Matches(e));

        public IUIAutomationCondition ContentViewCondition => CreatePropertyCondition(UIA_PropertyIds.UIA_IsContentElementPropertyId, true);

        public IUIAutomationTreeWalker CreateTreeWalker(IUIAutomationCondition condition) => new TreeWalker((Condition)condition);

        public IUIAutomationTreeWalker ControlViewWalker => CreateTreeWalker(CreatePropertyCondition(UIA_PropertyIds.UIA_IsControlElementPropertyId, true));

        // the stand-in's elements answer cached properties from their current values
        public IUIAutomationCacheRequest CreateCacheRequest() => new CacheRequest();

        /// <summary>
        /// The cache request is ignored, and a handler registered for TreeScope_Children alone is
        /// never called, since raising checks only the element and descendant scopes; UI Automation
        /// also delivers events to a handler registered for the child scope.
        /// </summary>
        public void AddAutomationEventHandler(int eventId, IUIAutomationElement element, TreeScope scope, IUIAutomationCacheRequest cacheRequest, IUIAutomationEventHandler handler)
        {
            lock (handlers) handlers.Add(Tuple.Create(eventId, (UIElement)element, scope, handler));
        }

        public void RemoveAutomationEventHandler(int eventId, IUIAutomationElement element, IUIAutomationEventHandler handler)
        {
            lock (handlers) handlers.RemoveAll(h => h.Item1 == eventId && h.Item2 == element && h.Item4 == handler);
        }

        // the element raises the event: the handlers on it or, by their scope, on its ancestors are called
        internal static void RaiseAutomationEvent(int eventId, UIElement sender)
        {
            Tuple<int, UIElement, TreeScope, IUIAutomationEventHandler>[] called;
            lock (handlers)
                called = handlers.Where(h => h.Item1 == eventId && (h.Item2 == sender ? (h.Item3 & TreeScope.TreeScope_Element) != 0 : (h.Item3 & TreeScope.TreeScope_Descendants) != 0 && sender.Ancestors.Contains(h.Item2))).ToArray();
            // Handlers run synchronously on the raising thread in this stub, while UI Automation
            // calls event handlers on threads of its own.
            foreach (var h in called) h.Item4.HandleAutomationEvent(sender, eventId);
        }

        class CacheRequest : IUIAutomationCacheRequest
        {
            public void AddProperty(int propertyId) { }
        }
    }

    class Condition : IUIAutomationCondition
    {
        public readonly Func<UIElement, bool> Matches;

        public Condition(Func<UIElement, bool> matches) { Matches = matches; }
    }

    class UIElement : IUIAutomationElement
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();
        internal UIElement parent;
        internal readonly List<UIElement> children = new List<UIElement>();

        public UIElement(int controlType, string name = "")
        {
            this[UIA_PropertyIds.UIA_ControlTypePropertyId] = controlType;
            this[UIA_PropertyIds.UIA_NamePropertyId] = name;
            this[UIA_PropertyIds.UIA_IsControlElementPropertyId] = true;
            this[UIA_PropertyIds.UIA_IsContentElementPropertyId] = true;
            this[UIA_PropertyIds.UIA_IsOffscreenPropertyId] = false;
        }

        public object this[int propertyId]
        {
            get { return properties.TryGetValue(propertyId, out object value) ? value : null; }
            set { properties[propertyId] = value; }
        }

        public UIElement Add(UIElement child)
        {
            child.parent = this;
            children.Add(child);
            return child;
        }

        public IEnumerable<UIElement> Ancestors
        {
            get { for (var e = parent; e != null; e = e.parent) yield return e; }
        }

        IEnumerable<UIElement> Descendants => children.SelectMany(c => new[] { c }.Concat(c.Descendants));

        public IUIAutomationElement FindFirst(TreeScope scope, IUIAutomationCondition condition) => Find(scope, condition).FirstOrDefault();

        public IUIAutomationElementArray FindAll(TreeScope scope, IUIAutomationCondition condition) => new ElementArray(Find(scope, condition).ToList());

        IEnumerable<UIElement> Find(TreeScope scope, IUIAutomationCondition condition)
        {
            var found = (scope & TreeScope.TreeScope_Element) != 0 ? new[] { this } : Enumerable.Empty<UIElement>();
            found = found.Concat((scope & TreeScope.TreeScope_Descendants) != 0 ? Descendants : (scope & TreeScope.TreeScope_Children) != 0 ? children : Enumerable.Empty<UIElement>());
            return found.Where(((Condition)condition).Matches);
        }

        // UI Automation gives an empty string for a text property that an element does not have
        public dynamic GetCurrentPropertyValue(int propertyId) => this[propertyId] ?? (propertyId == UIA_PropertyIds.UIA_AccessKeyPropertyId || propertyId == UIA_PropertyIds.UIA_ItemStatusPropertyId || propertyId == UIA_PropertyIds.UIA_ClassNamePropertyId ? "" : null);

        /// <summary>
        /// No element supports any pattern in this stub; UI Automation returns the pattern object
        /// for each pattern the element supports.
        /// </summary>
        public object GetCurrentPattern(int patternId) => null;

        /// <summary>
        /// Always the current process's id in this stub, not the id of the process that owns the
        /// element as in UI Automation.
        /// </summary>
        public int CurrentProcessId => System.Diagnostics.Process.GetCurrentProcess().Id;
        public int CurrentControlType => (int)this[UIA_PropertyIds.UIA_ControlTypePropertyId];
        /// <summary>
        /// The control type's number as text in this stub, where UI Automation gives a localized
        /// name such as "button".
        /// </summary>
        public string CurrentLocalizedControlType => CurrentControlType.ToString();
        public string CurrentName => (string)this[UIA_PropertyIds.UIA_NamePropertyId];
        public string CurrentClassName => GetCurrentPropertyValue(UIA_PropertyIds.UIA_ClassNamePropertyId);
        public IntPtr CurrentNativeWindowHandle => new IntPtr((int)(this[UIA_PropertyIds.UIA_NativeWindowHandlePropertyId] ?? 0));
        public tagRECT CurrentBoundingRectangle => (tagRECT)(this[UIA_PropertyIds.UIA_BoundingRectanglePropertyId] ?? new tagRECT());
        public string CachedClassName => CurrentClassName;
        public IntPtr CachedNativeWindowHandle => CurrentNativeWindowHandle;
    }

    class ElementArray : IUIAutomationElementArray
    {
        readonly List<UIElement> elements;

        public ElementArray(List<UIElement> elements) { this.elements = elements; }

        public int Length => elements.Count;

        public IUIAutomationElement GetElement(int index) => elements[index];
    }

    // a view of the tree: the elements that match the condition, each under its nearest matching ancestor
    class TreeWalker : IUIAutomationTreeWalker
    {
        readonly Condition condition;

        public TreeWalker(Condition condition) { this.condition = condition; }

        IEnumerable<UIElement> ViewChildren(UIElement e) => e.children.SelectMany(c => condition.Matches(c) ? new[] { c } : ViewChildren(c));

        public IUIAutomationElement GetParentElement(IUIAutomationElement element) => ((UIElement)element).Ancestors.FirstOrDefault(a => a.parent == null || condition.Matches(a));

        public IUIAutomationElement GetFirstChildElement(IUIAutomationElement element) => ViewChildren((UIElement)element).FirstOrDefault();

        public IUIAutomationElement GetLastChildElement(IUIAutomationElement element) => ViewChildren((UIElement)element).LastOrDefault();

        public IUIAutomationElement GetNextSiblingElement(IUIAutomationElement element)
        {
            var parent = (UIElement)GetParentElement(element);
            return parent == null ? null : ViewChildren(parent).SkipWhile(c => c != element).Skip(1).FirstOrDefault();
        }

        public IUIAutomationElement GetParentElementBuildCache(IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest) => GetParentElement(element);
    }
}
