/*
 * Builds a short spoken description of an input element. The constructor reads its type, alt and
 * title attributes once, finds its label, and creates an ElementFont. The label is found by
 * scanning the page's label elements for one whose for attribute equals the element's id. ToString
 * then joins the non-empty values, each with a localized caption, followed by the font details.
 */
using System;

namespace BrowseModeEnhance
{
    public class ElementInput
    {
        private Element element;
        public string type = string.Empty;
        public string alt = string.Empty;
        public string title = string.Empty;
        public string label = string.Empty;
        public ElementFont font;
        /// <summary>
        /// All values are captured here, so ToString reports the element as it was at construction,
        /// not later changes.
        /// </summary>
        public ElementInput(Element _element)
        {
            element = _element;
            type = GetInputType();
            alt = GetAlt();
            title = GetTitle();
            label = GetLabel();
            font = new ElementFont(element);
        }   
        public override string ToString()
        {
            string result = string.Empty;
            // Each property is added only when non-empty, using General.DETAIL_FORMAT with its
            // localized caption. Missing attributes therefore produce no output line.
            if (!string.IsNullOrEmpty(type)) result += string.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings("ELEMENT_PROPERTIES_TYPE"), type);
            if (!string.IsNullOrEmpty(alt)) result += string.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings("ELEMENT_PROPERTIES_ALT"), alt);
            if (!string.IsNullOrEmpty(title)) result += string.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings("ELEMENT_PROPERTIES_TITLE"), title);
            if (!string.IsNullOrEmpty(label)) result += string.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings("ELEMENT_PROPERTIES_LABEL"), label);

            result += font.ToString();

            return result;
        }
        private string GetInputType()
        {
            string _type = element.element["type"];
            // A null attribute becomes an empty string, so the public fields never hold null.
            if (string.IsNullOrEmpty(_type)) return string.Empty;
            return _type;
        }
        private string GetAlt()
        {
            string _alt = element.element["alt"];
            if (string.IsNullOrEmpty(_alt)) return string.Empty;
            return _alt;
        }
        private string GetTitle()
        {
            string _title = element.element["title"];
            if (string.IsNullOrEmpty(_title)) return string.Empty;
            return _title;
        }
        /// <summary>
        /// this function determine if there is a proper related label for the element or not.
        /// </summary>
        /// <returns>empty string if not found</returns>
        private string GetLabel()
        {
            string _label = string.Empty;
            string id = element.element["id"];
            // With no id, no label can point at the element, so the result stays empty.
            if (!string.IsNullOrEmpty(id))
            {
                dynamic iDocument = element.nativeInterface.document;
                if (iDocument != null)
                {
                    dynamic list = iDocument.getElementsByTagName("label");
                    if (list != null && list.length > 0)
                    {
                        // Scanning stops at the first match, so if two labels name the same id,
                        // the earlier one in document order wins.
                        for (int index = 0; index < list.length; index++)
                        {
                            dynamic item = list.item(index);
                            dynamic forAttribute = item.attributes["for"];
                            // Labels without a for attribute are skipped. The id must match the
                            // attribute's value exactly.
                            if (forAttribute != null)
                                if (id.Equals(forAttribute.value))
                                {
                                    _label = item.innerText;
                                    break; //the proper label was found
                                }
                        }
                    }
                }
            }
            return _label;
        }
    }
}
