/*
 * Reads an image element's attributes and inline width and height styles into string fields once,
 * in the constructor, and formats them as a list of localized details. Each private getter turns a
 * missing or empty value into an empty string. GetText picks a single label from fields that are
 * already filled in, so it depends on the order of the constructor calls. ToString skips empty
 * fields and shows width and height only when Program.advancedOptions is set.
 */
using System;

namespace BrowseModeEnhance
{
	public class ElementImage
	{
		private Element element;
		public string fileName = string.Empty;
		public string alt = string.Empty;
		public string title = string.Empty;
		public string ariaLabel = string.Empty;
		public string width = string.Empty;
		public string height = string.Empty;
		public string text = string.Empty;

		public ElementImage(Element _element)
		{
			element = _element;
			fileName = GetImage();
			alt = GetAlt();
			title = GetTitle();
			ariaLabel = GetAriaLabel();
			width = GetWidth();
			height = GetHeight();
			// This must stay last, because GetText reads title, alt and fileName. If it ran
			// earlier, it would see their empty defaults.
			text = GetText();
		}

		public override string ToString()
		{
			// Each non-empty field adds one DETAIL_FORMAT entry, in a fixed order. The text field
			// is never listed, and if every field is empty the result is an empty string.
			string data = string.Empty;
			
			if (!string.IsNullOrEmpty(fileName)) data += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_FILENAME"], fileName);
			if (!string.IsNullOrEmpty(alt)) data += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_ALT"], alt);
			if (!string.IsNullOrEmpty(title)) data += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_TITLE"], title);
			if (!string.IsNullOrEmpty(ariaLabel)) data += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_ARIA_LABEL"], ariaLabel);
			if (!string.IsNullOrEmpty(width) && Program.advancedOptions) data += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_WIDTH"], width);
			if (!string.IsNullOrEmpty(height) && Program.advancedOptions) data += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_HEIGHT"], height);
						
			return data;
		}

		private string GetImage()
		{
			string data = element.element["src"];
			if (string.IsNullOrEmpty(data)) return string.Empty;
			return data;
		}

		private string GetAlt()
		{
			string data = element.element["alt"];
			if (string.IsNullOrEmpty(data)) return string.Empty;
			return data;
		}

		private string GetTitle()
		{
			string data = element.element["title"];
			if (string.IsNullOrEmpty(data)) return string.Empty;
			return data;
		}

		private string GetAriaLabel()
		{
			string data = element.element["aria-label"];
			if (string.IsNullOrEmpty(data)) return string.Empty;
			return data;
		}

		private string GetWidth()
		{
			string data = Convert.ToString(element.element.Style["width"]);
			if (string.IsNullOrEmpty(data)) return string.Empty;
			return data;
		}

		private string GetHeight()
		{
			string data = Convert.ToString(element.element.Style["height"]);
			if (string.IsNullOrEmpty(data)) return string.Empty;
			return data;
		}

		private string GetText()
		{
			// Title wins, then alt, then the file name. For example, an empty title with alt
			// "Logo" gives "Logo", and if all three are empty the result is empty.
			string data = string.Empty;

			if (!string.IsNullOrEmpty(title))
			{
				data = title;
			}
			else if (!string.IsNullOrEmpty(alt))
			{
				data = alt;
			}
			else if (!string.IsNullOrEmpty(fileName))
			{
				data = fileName;
			}

			return data;
		}
	}
}
