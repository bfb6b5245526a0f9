using WindowEyes;
using System;
using System.Collections.Generic;
using BrowseModeEnhance;
using HtmlAgilityPack;

namespace BrowseModeEnhance {
    /// <summary>
    /// Responsible for parsing and providing information about an Element
    /// </summary>
    public class Element {
        /// <summary>
        /// Window-Eyes BrowseModeElement object
        /// </summary>
        public BrowseModeElement element;
        /// <summary>
        /// Window-Eyes Browse Mode Element Native interface
        /// </summary>
        public dynamic nativeInterface;
        /// <summary>
        /// Type of Element this is
        /// </summary>
        public Enums.ElementType type;
        /// <summary>
        /// HTML Tag Name this Element represents
        /// </summary>
        public string tagName = String.Empty;
        /// <summary>
        /// A collection of Attribute=value properties for this Element
        /// </summary>
        public Dictionary<string, string> attributes;
        /// <summary>
        /// Object which holds Description information for this Element
        /// (dependant on type)
        /// </summary>
        public ElementDescription description;
        /// <summary>
        /// Object which holds Language-related information for this Element
        /// </summary>
        public ElementText text;
        /// <summary>
        /// Object which holds Source information for this Element
        /// (dependant on type)
        /// </summary>
        public ElementSource source;
        /// <summary>
        /// Object which holds various state information for this Element
        /// (dependant on type)
        /// </summary>
        public dynamic properties;
        public Element() {}
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_element">Window-Eyes BrowseModeElement</param>
        public Element(BrowseModeElement _element) {
            // The order matters: type must be set before GetProperties switches on it, and source
            // must exist before ElementAnchor reads source.value for Mozilla hosts.
            element = _element;
            try {
                nativeInterface = element.NativeInterface;
                type = GetElementType();
                tagName = element.TagName;
                attributes = GetAttributes();
                description = new ElementDescription(this);
                source = new ElementSource(this);
                properties = GetProperties();
                text = new ElementText(this);
            }
            catch (Exception e) {
                MyDebug.Exception(e);
            }
        }
        /// <summary>
        /// Return a formatted String for this BrowseModeElement
        /// </summary>
        /// <returns>String representing the current BMElement</returns>
        public override string ToString() {
            string tempString = String.Empty;
            try {
                tempString += description.ToString();
                // Image elements skip text here, because their title, alt and file name already
                // appear through properties.
                if (this.type!=Enums.ElementType.image)
                    tempString += text.ToString();
                // Null for element types that have no type-specific properties object.
                if (properties != null) {
                    tempString += properties.ToString();
                }
                tempString += source.ToString();
            }
            catch (Exception e) {
                tempString+=Program.myWindowEyes.myStrings("ELEMENT_ERROR");
                if (Program.advancedOptions)
                    tempString+="\r\n"+MyDebug.Exception(e);
            }
            return tempString;
        }
        /// <summary>
        /// Return Enum value indicating what type of Element is represented
        /// </summary>
        /// <returns></returns>
        Enums.ElementType GetElementType() {
            Enums.ElementType type = Enums.ElementType.unknown;
            if (element != null && !String.IsNullOrEmpty(element.TagName)) {
                // The comparison is case-insensitive. Only "td" maps to tablecell; "th" and every
                // other tag map to unknown.
                switch (element.TagName.ToLower()) {
                    case "a" :
                        type = Enums.ElementType.link;
                        break;
                    case "img" :
                        type = Enums.ElementType.image;
                        break;
                    case "input" :
                        type = Enums.ElementType.input;
                        break;
                    case "td":
                        type = Enums.ElementType.tablecell;
                        break;
                    default : 
                        type = Enums.ElementType.unknown;
                        break;
                }
            }
            return type;
        }
        /// <summary>
        /// Create a collection from the Attributes value
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetAttributes() {
            Dictionary<string, string> tempAttribs = new Dictionary<string,string>();
            if (element.Attributes != null) {
                // Attributes arrive as NUL-separated "name=value" pairs.
                string[] pairs = element.Attributes.Split('\0');
                foreach (string attrib in pairs) {
                    if(attrib.Length>0) {
                        // Splits only at the first '=', so values may contain '='. Example:
                        // "href=a?x=1\0id=n" gives href → "a?x=1" and id → "n".
                        string[] nameAndValue = attrib.Split(new[] { '=' }, 2);
                        if (nameAndValue.Length > 1) {
                            // A duplicate name makes Add throw. The constructor's catch then
                            // leaves attributes and every later field unset.
                            tempAttribs.Add(nameAndValue[0].Trim(), nameAndValue[1].Trim());
                        }
                    }
                }
            }
            return tempAttribs;
        }
        /// <summary>
        /// Create an object which holds properties specific to this Element's type
        /// </summary>
        /// <returns></returns>
        private dynamic GetProperties() {
            dynamic properties = null;
            switch (this.type) {
                case Enums.ElementType.link:
                    properties = new ElementAnchor(this);
                    break;
                case Enums.ElementType.image :
                    properties = new ElementImage(this);
                    break;
                case Enums.ElementType.input :
                    properties = new ElementInput(this);
                    break;
                default:
                    // text has not been assigned yet when the constructor calls this, so this case
                    // yields null.
                    properties = text;
                    break;
            }
            return properties;
        }
    }
}
