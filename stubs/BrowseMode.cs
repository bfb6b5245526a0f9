// Stand-in for Window-Eyes' browse mode over a web page, and for the browsers' native element interfaces behind it
// (Internet Explorer's mshtml, Firefox and Chrome's IAccessible2 + ISimpleDOMNode), built on HtmlAgilityPack from an
// HTML file that a host command loads.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace WindowEyes
{
    public class BrowseMode2
    {
        readonly HtmlDocument doc = new HtmlDocument();
        readonly List<HtmlNode> order;
        readonly string host;
        HtmlNode current;
        string[] placemarkers = new string[0];

        internal BrowseMode2(string file, string url, string host)
        {
            doc.Load(file);
            order = doc.DocumentNode.Descendants().ToList();
            Url = url;
            this.host = host;
            current = Items.FirstOrDefault();
        }

        public string Url { get; }

        public BrowseModeElement CurrentElement => current == null ? null : new PageElement(current, host);

        // a placemarker is the element's path in the page; setting it moves the browse cursor there
        public string Placemarker
        {
            get { return current?.XPath ?? string.Empty; }
            set { current = doc.DocumentNode.SelectSingleNode(value) ?? current; }
        }

        public string Placemarkers
        {
            set { placemarkers = string.IsNullOrEmpty(value) ? new string[0] : value.Split('^'); }
        }

        public PlacemarkerResult NextPlacemarker() => MoveToPlacemarker(1);

        public PlacemarkerResult PreviousPlacemarker() => MoveToPlacemarker(-1);

        PlacemarkerResult MoveToPlacemarker(int direction)
        {
            var marks = placemarkers.Select(p => doc.DocumentNode.SelectSingleNode(p)).Where(n => n != null)
                .OrderBy(n => direction * order.IndexOf(n)).ToList();
            if (marks.Count == 0) return PlacemarkerResult.pmFailed;
            int here = direction * order.IndexOf(current);
            var next = marks.FirstOrDefault(n => direction * order.IndexOf(n) > here);
            current = next ?? marks[0];
            return next == null ? PlacemarkerResult.pmMovedAndWrapped : PlacemarkerResult.pmMoved;
        }

        // what browse mode stops on: elements with text of their own, images and form fields
        IEnumerable<HtmlNode> Items => order.Where(n => n.NodeType == HtmlNodeType.Element &&
            (n.Name == "img" || n.Name == "input" || n.ChildNodes.Any(c => c.NodeType == HtmlNodeType.Text && c.InnerText.Trim().Length > 0)));

        internal void Move(int direction)
        {
            int here = direction * order.IndexOf(current);
            current = Items.OrderBy(n => direction * order.IndexOf(n)).FirstOrDefault(n => direction * order.IndexOf(n) > here) ?? current;
        }

        internal void GoTo(string xpath) => current = doc.DocumentNode.SelectSingleNode(xpath) ?? current;

        internal string Line
        {
            get
            {
                if (current == null) return string.Empty;
                string text = Regex.Replace(HtmlEntity.DeEntitize(current.InnerText), @"\s+", " ").Trim();
                var image = current.SelectSingleNode("descendant-or-self::img");
                if (text.Length == 0 && image != null) text = "graphic " + image.GetAttributeValue("alt", "");
                if (current.Name == "input") text = current.GetAttributeValue("type", "text") + " " + current.GetAttributeValue("value", "");
                return text.Trim();
            }
        }
    }

    class PageElement : BrowseModeElement
    {
        static readonly string[] inherited = { "color", "font-family", "font-size", "font-style", "font-weight", "text-align" };
        static readonly Dictionary<string, string> initial = new Dictionary<string, string>
        {
            { "color", "rgb(0, 0, 0)" }, { "background-color", "transparent" }, { "background-image", "none" },
            { "font-style", "normal" }, { "font-weight", "400" }, { "text-decoration", "none" },
        };

        readonly HtmlNode node;
        readonly string host;

        public PageElement(HtmlNode node, string host)
        {
            this.node = node;
            this.host = host;
        }

        public string this[string name] => node.Attributes[name] == null ? null : HtmlEntity.DeEntitize(node.Attributes[name].Value);

        public string TagName => node.Name.ToUpper();

        public object get_Style(string name)
        {
            for (var n = node; n != null && n.NodeType == HtmlNodeType.Element; n = inherited.Contains(name) ? n.ParentNode : null)
            {
                foreach (string declaration in n.GetAttributeValue("style", "").Split(';'))
                {
                    int colon = declaration.IndexOf(':');
                    if (colon > 0 && declaration.Substring(0, colon).Trim().ToLower() == name) return declaration.Substring(colon + 1).Trim();
                }
                if ((name == "width" || name == "height") && n.Attributes[name] != null) return n.Attributes[name].Value + "px";
            }
            return initial.TryGetValue(name, out string value) ? value : string.Empty;
        }

        public dynamic Style => new StyleIndexer(this);

        public object NativeInterface => host == "ie" ? mshtml.HTMLGenericElementClass.For(node) : (object)new IAccessible2Lib.AccessibleNode(node);

        public string Attributes => string.Join("\0", node.Attributes.Select(a => a.Name + "=" + HtmlEntity.DeEntitize(a.Value)));
    }

    // BrowseModeElement.Style[name], the indexed form of get_Style
    public class StyleIndexer
    {
        readonly BrowseModeElement element;
        public StyleIndexer(BrowseModeElement element) { this.element = element; }
        public string this[string name] => (string)element.get_Style(name);
    }
}

namespace mshtml
{
    /// <summary>
    /// Declares no members in this stub, unlike mshtml's HTMLAnchorElement, which has members such
    /// as href. Code can only test an object against it here.
    /// </summary>
    public interface HTMLAnchorElement { }

    // Internet Explorer's element object; Information.TypeName gives the class name, as with IE's own classes
    public class HTMLGenericElementClass
    {
        protected readonly HtmlNode node;

        protected HTMLGenericElementClass(HtmlNode node) { this.node = node; }

        public static HTMLGenericElementClass For(HtmlNode node)
        {
            switch (node.Name)
            {
                case "img": return new HTMLImgClass(node);
                case "a": return new HTMLAnchorElementClass(node);
                default: return new HTMLGenericElementClass(node);
            }
        }

        public string innerText => HtmlEntity.DeEntitize(node.InnerText);
        public int nodeType => 1;
        public object nodeValue => null;
        public string outerHTML => node.OuterHtml;
        public HTMLDocumentClass document => new HTMLDocumentClass(node.OwnerDocument);
        public ElementCollection getElementsByTagName(string tag) => new ElementCollection(node.Descendants(tag.ToLower()));
        public AttributeCollection attributes => new AttributeCollection(node);
    }

    public class HTMLImgClass : HTMLGenericElementClass
    {
        public HTMLImgClass(HtmlNode node) : base(node) { }
        public string src => node.GetAttributeValue("src", "");
    }

    public class HTMLAnchorElementClass : HTMLGenericElementClass, HTMLAnchorElement
    {
        public HTMLAnchorElementClass(HtmlNode node) : base(node) { }
    }

    public class HTMLDocumentClass
    {
        readonly HtmlDocument doc;
        public HTMLDocumentClass(HtmlDocument doc) { this.doc = doc; }
        public ElementCollection getElementsByTagName(string tag) => new ElementCollection(doc.DocumentNode.Descendants(tag.ToLower()));
    }

    // called both as collection.item(i) and collection.item[i]
    public class ElementCollection : DynamicObject
    {
        readonly List<HTMLGenericElementClass> elements;

        public ElementCollection(IEnumerable<HtmlNode> nodes) { elements = nodes.Select(HTMLGenericElementClass.For).ToList(); }

        public int length => elements.Count;

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = binder.Name == "item" ? elements[Convert.ToInt32(args[0])] : null;
            return binder.Name == "item";
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = binder.Name == "item" ? elements : null;
            return binder.Name == "item";
        }
    }

    public class AttributeCollection
    {
        readonly HtmlNode node;
        public AttributeCollection(HtmlNode node) { this.node = node; }
        public Attribute this[string name] => node.Attributes[name] == null ? null : new Attribute { value = node.Attributes[name].Value };
    }

    public class Attribute
    {
        public string value;
    }
}

namespace IAccessible2Lib
{
    /// <summary>
    /// Has no members in this stub, unlike the real IAccessible2 interface, which has members such
    /// as role and nRelations. Only a type test against it works here.
    /// </summary>
    public interface IAccessible2 { }

    // Firefox and Chrome's accessible object of an element: IAccessible2 and ISimpleDOMNode
    public class AccessibleNode : IAccessible2, ISimpleDOM.ISimpleDOMNode
    {
        readonly HtmlNode node;

        public AccessibleNode(HtmlNode node) { this.node = node; }

        public ushort get_nodeInfo(out string nodeName, out short nameSpaceID, out string nodeValue, out uint numChildren, out uint uniqueID)
        {
            nodeName = node.Name;
            nameSpaceID = 0;
            nodeValue = node.NodeType == HtmlNodeType.Text ? HtmlEntity.DeEntitize(node.InnerText) : null;
            numChildren = (uint)node.ChildNodes.Count;
            uniqueID = (uint)node.StreamPosition;
            return (ushort)(node.NodeType == HtmlNodeType.Text ? 3 : node.NodeType == HtmlNodeType.Comment ? 8 : 1);
        }

        // the interface's slots between nodeInfo and childAt, which the declaration leaves out
        void ISimpleDOM.ISimpleDOMNode._VtblGap1_10() { }

        public ISimpleDOM.ISimpleDOMNode get_childAt(uint childIndex) => new AccessibleNode(node.ChildNodes[(int)childIndex]);

        public string innerHTML => node.InnerHtml;
    }
}

namespace ISimpleDOM
{
    /// <summary>
    /// Empty in this stub, unlike ISimpleDOMDocument, which gives the document's URL, title, MIME
    /// type and doctype.
    /// </summary>
    public interface ISimpleDOMDocument { }
}
