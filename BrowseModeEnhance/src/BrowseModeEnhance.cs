namespace BrowseModeEnhance {
	using System;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Xml.Schema;
	using System.Xml.Serialization;
	using ISimpleDOM;
	using HtmlAgilityPack;
	using System.Xml.XPath;
	using WindowEyes;
	using dt = System.DateTime;
}
