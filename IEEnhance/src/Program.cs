/*
 * Runs the Window-Eyes client process. It identifies itself by process id, sets the INI path and
 * language strings from the script folder, creates the UI Automation client and registers an
 * IEEnhanceObject under the shared-object name. It then creates NotificationBarUIA for IE 10 or
 * later, else NotificationBarMSAA, and pumps messages until Window-Eyes' shutdown event exits the
 * loop. Any failure is logged and returns 1.
 */
using System;
using System.Windows.Forms;
using UIAutomationClient;

namespace IEEnhance
{
	internal class Program
	{
		// the name under which the IE add-on finds our IIEEnhance object
		private const string SO_IEENHANCE = "com.GWMicro.IEEnhance";

		public static WindowEyes.Application weapp = null;
		public static WindowEyes.ClientInformation ci = null;
		public static string myINIFile = null;
		public static LanguageStrings strings = null;
		public static CUIAutomation client = null;

		// kept here so that their finalizers do not unhook the monitors
		private static NotificationBarUIA notificationBarUIA = null;
		private static NotificationBarMSAA notificationBarMSAA = null;

		[STAThread]
		static int Main()
		{
			try
			{
				weapp = new WindowEyes.Application();
				weapp.ClientIdentify( System.Diagnostics.Process.GetCurrentProcess().Id );
				ci = weapp.ClientInformation;
				myINIFile = String.Format( @"{0}\{1}", ci.ScriptPath, "IEEnhance.ini" );
				strings = new LanguageStrings( String.Format( @"{0}\{1}", ci.ScriptPath, "IEEnhance.xml" ) );
				// Must be set before UIAFocusEventHandler is first used, because its static cache
				// request is built from this client.
				client = new CUIAutomation();

				weapp.SharedObjects.Register( SO_IEENHANCE, new IEEnhanceObject() );
				ci.OnShutdown += () => Application.Exit();

				if ( General.GetIEVersion() >= 10 )
					notificationBarUIA = new NotificationBarUIA();
				else
					notificationBarMSAA = new NotificationBarMSAA();

				Application.Run();
				return 0;
			}
			catch ( Exception e )
			{
				MyDebug.Exception( e );
				return 1;
			}
		}
	}
}
