/*
 * Builds a markup string for an element once, at construction, and shows it as a labelled detail
 * only when advanced options are on. For the IE host it reads the native outerHTML. For Mozilla it
 * rebuilds a tag from the element's name and attributes, fills it with the accessible node's
 * innerHTML, and decodes the serialized result. Any other host, or a null native interface, leaves
 * it empty.
 */
using IAccessible2Lib;
using ISimpleDOM;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;

namespace BrowseModeEnhance
{
    public class ElementSource
    {
        Element element;
        public string value = string.Empty;

        public ElementSource(Element _element)
        {
            element = _element;

            // The source is captured once here, so later changes to the element are not reflected
            // in value.
            value = GetSource();
        }

        public override string ToString()
        {
            string result = string.Empty;

            // An empty source, or advanced options switched off, yields an empty string.
            if (!string.IsNullOrEmpty(value) && Program.advancedOptions)
            {
                result += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings("ELEMENT_PROPERTIES_SOURCE"), value);
            }

            return result;
        }

        private string GetSource()
        {
            string elementSource = string.Empty;

            dynamic element_NativeInterface = element.nativeInterface;

            if (element_NativeInterface != null)
            {
                switch (General.Host)
                {
                    case Enums.Host.ie:
                        try
                        {
                            elementSource = (string)element_NativeInterface.outerHTML;
                        }
                        catch (Exception exception)
                        {
                            // A failed outerHTML read is logged and leaves the source empty.
                            MyDebug.Exception(exception);
                        }
                        break;

                    case Enums.Host.mozilla:
                        XmlDocument doc = new XmlDocument();
                        XmlElement xElement = doc.CreateElement(element.element.TagName);

                        foreach (KeyValuePair<string, string> attribute in element.attributes)
                        {
                            xElement.SetAttribute(attribute.Key, attribute.Value);
                        }

                        IAccessible2 iAccessible2 = (IAccessible2)element.nativeInterface;

                        if (iAccessible2 != null)
                        {
                            ISimpleDOMNode sDomNode = (ISimpleDOMNode)iAccessible2;

                            if (sDomNode != null)
                            {
                                // InnerText escapes the markup, so "<b>x</b>" serializes as
                                // "&lt;b&gt;x&lt;/b&gt;". HtmlDecode on the next line turns it
                                // back into tags.
                                xElement.InnerText = sDomNode.innerHTML;

                                elementSource = System.Web.HttpUtility.HtmlDecode(xElement.OuterXml);
                            }
                        }
                        break;
                }
            }

            return elementSource;
        }
    }
}
