/*
 * Builds a readable text value and a font description for one page element, reading the element's
 * native object differently for each browser host. The constructor that takes an element computes
 * the text once through GetText and then builds an ElementFont from the same element. ToString
 * joins the formatted text line, if any, with the font's own string.
 */
using System;
using System.Drawing.Text;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using System.Windows.Forms;

namespace BrowseModeEnhance
{
    public partial class ElementText
    {
        public ElementFont font;
        public string value = string.Empty;
        private Element element;
        public ElementText()
        {
        }
        public ElementText(Element _element)
        {
            this.element = _element;
            // The text is read once here and stored, so later changes to the page are not
            // reflected in value.
            this.value = GetText();
            this.font = new ElementFont(this.element);
        }
        private string GetText()
        {
            string result = string.Empty;
            dynamic elem = this.element.nativeInterface;
            switch (General.Host)
            {
                case Enums.Host.ie:

                    // On the ie host innerText is tried first; only when it is null or empty does
                    // the code fall back on the node type.
                    result = elem.innerText;

                    if (string.IsNullOrEmpty(result))
                    {
                        switch ((int)elem.nodeType)
                        {
                            // An element node of the image class gives its alt text, so an image
                            // with no inner text still reads as something.
                            case 1: //ELEMENT
                                //is it an image?
                                if (Information.TypeName(elem) == "HTMLImgClass")
                                {
                                    ElementImage image = new ElementImage(this.element);
                                    result += image.alt;
                                    image = null;
                                }
                                else if (Information.TypeName(elem) == "HTMLAnchorElementClass")
                                {
                                    ElementAnchor anchor = new ElementAnchor(this.element);
                                    if (!string.IsNullOrEmpty(anchor.image))
                                    {
                                        break;
                                    }
                                }
                                break;
                            // A text node (node type 3) has no child markup, so its nodeValue is
                            // the text itself.
                            case 3: //TEXT
                                result += elem.nodeValue;
                                break;
                        }
                    }
                    break;

                case Enums.Host.mozilla:
                case Enums.Host.chrome:

                    // On mozilla and chrome the native object is treated as an IAccessible2 and
                    // then as an ISimpleDOMNode, and InnerText gathers the text starting from an
                    // empty string.
                    IAccessible2Lib.IAccessible2 ia2 = (IAccessible2Lib.IAccessible2)elem;
                    if (ia2 != null)
                    {
                        ISimpleDOM.ISimpleDOMNode sdom = (ISimpleDOM.ISimpleDOMNode)ia2;
                        if (sdom != null)
                        {
                            string value = InnerText(sdom, string.Empty);
                            result = value;
                        }
                    }

                    break;
            }
            // clean
            if (string.IsNullOrEmpty(result)) return string.Empty;

            return result.Trim();
        }
        public override string ToString()
        {
            string result = string.Empty;
            // The text line is added only when there is text, while the font description is always
            // appended.
            if (!string.IsNullOrEmpty(this.value))
            {
                result += (string)string.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_TEXT"], this.value);
            }

            result += this.font.ToString();
            return result;
        }
    }
}
