/*
 * Sets up the add-in's shared statics. InternalStartup hooks Startup, and its handler keeps
 * Outlook's Application, creates the Window-Eyes application and loads the OutlookEnhance.xml
 * strings from the assembly's folder, logging any failure. FocusBrowser focuses wb only once it
 * has been set.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace OutlookEnhanceAddin
{
	public partial class ThisAddIn
	{
		// Outlook's Application, used late-bound as the region calls it
		public static dynamic olApp = null;
		public static WebBrowser wb = null;
		public static MessageInfo mi = null;
		public static WindowEyes.Application weapp = null;
		public static dynamic myStrings = null;

		private void ThisAddIn_Startup(object sender, System.EventArgs e)
		{
			try
			{
				olApp = this.Application;
				weapp = new WindowEyes.Application();
				myStrings = weapp.Strings(Path.Combine(Path.GetDirectoryName(typeof(ThisAddIn).Assembly.Location), "OutlookEnhance.xml"));
			}
			catch (Exception ex)
			{
				MyDebug.Exception(ex);
			}
		}

		public static void FocusBrowser()
		{
			if (wb != null)
				wb.Focus();
		}

		private void InternalStartup()
		{
			this.Startup += new System.EventHandler(ThisAddIn_Startup);
		}
	}
}
