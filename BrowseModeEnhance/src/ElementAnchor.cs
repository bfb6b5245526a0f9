using System;
using System.Linq;
using HtmlAgilityPack;

namespace BrowseModeEnhance
{
	/// <summary>
	/// Holds an anchor's href and, when the anchor holds exactly one image, that image's src; both
	/// are read once in the constructor.
	/// </summary>
	public class ElementAnchor
	{
		private Element element;

		public string href = string.Empty;
		public string image = string.Empty;

		public ElementAnchor(Element _element)
		{
			element = _element;
			href = GetHref();
			image = GetImage();
		}


		public override string ToString()
		{
			string output = string.Empty;
			// Each detail is appended only when advanced options are on, so with options off or
			// both values empty the result is an empty string.
			if (!String.IsNullOrEmpty(href) && Program.advancedOptions)
				output += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_HREF"], href);
			if (!String.IsNullOrEmpty(image) && Program.advancedOptions)
				output += String.Format(General.DETAIL_FORMAT, Program.myWindowEyes.myStrings["ELEMENT_PROPERTIES_IMAGE"], image);
			return output;
		}


		private string GetHref()
		{
			string value = element.element["href"];
			// A null or empty attribute becomes String.Empty, so href is never null.
			if (String.IsNullOrEmpty(value))
				return String.Empty;
			return value;
		}

		private string GetImage()
		{
			string output = string.Empty;
			switch(General.Host)
			{
				case Enums.Host.ie:
					// Compares type-name strings to confirm the native object is an anchor before
					// searching it for img tags.
					if (element.nativeInterface.GetType().ToString().Contains(typeof(mshtml.HTMLAnchorElement).ToString()))
					{
						var images = element.nativeInterface.getElementsByTagName("img");
						// Only a single image counts; zero or several images leave the result
						// empty.
						if (images != null && images.length == 1)
							output = images.item[0].src;
					}
					break;
				case Enums.Host.mozilla:
					// Parses the element's markup with HtmlAgilityPack and takes the src of its
					// only img node; hosts other than these two get an empty string.
					HtmlDocument doc = new HtmlDocument();
					doc.LoadHtml(element.source.value);
					var imgs = doc.DocumentNode.SelectNodes("//img");
					if (imgs != null && imgs.Count == 1)
						output = imgs[0].GetAttributeValue("src", "");
					break;
			}
			return output;
		}
	}
}
