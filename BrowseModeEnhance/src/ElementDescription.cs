using System;
using WindowEyes;
using BrowseModeEnhance;

namespace BrowseModeEnhance {
    /// <summary>
    /// Holder for Description field information
    /// </summary>
    public class ElementDescription
    {
        /// <summary>
        /// Element this ElementDescription refers to
        /// </summary>
        Element element;
        /// <summary>
        /// Actual Description Text
        /// </summary>
        public string value = String.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_element"></param>
        public ElementDescription(Element _element) {
            element=_element;
            // The text is read once here, so later changes to the element are not reflected in
            // value.
            value = this.GetDescription();
        }

        /// <summary>
        /// String Representation
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            string returnVal = String.Empty;
            // With no text (null or empty), ToString returns an empty string and no labelled line
            // is produced.
            if (!String.IsNullOrEmpty(value)) {
                returnVal += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings("ELEMENT_PROPERTIES_TAGNAME"), value);
            }
            return returnVal;
        }

        /// <summary>
        /// Get Description Text for given element
        /// </summary>
        /// <returns></returns>
        private string GetDescription() {
            string tagName = String.Empty;
            if (element != null)
                tagName = element.tagName;
            // A null element or missing tag name yields String.Empty, never null.
            if (String.IsNullOrEmpty(tagName)) {
                return String.Empty;
            }
            return tagName;
        }
    }
}
