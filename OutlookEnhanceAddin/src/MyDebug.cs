/*
 * Writes timestamped messages to the debugger output and appends them to OutlookEnhance.log in the
 * temp folder. Exception logs a banner, then each exception in the InnerException chain.
 */
using System;

namespace OutlookEnhanceAddin
{
	static class MyDebug
	{
		private static string debugFileName = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables("%temp%"), "OutlookEnhance.log");

		public static void Write(string str)
		{
			string strTime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
			string log = string.Format("{0}: {1}\r\n", strTime, str);
			Win32.OutputDebugString(log);
            try
            {
                // File errors are ignored, so logging never throws to callers.
                System.IO.File.AppendAllText(debugFileName, log);
            }
            catch (Exception)
            {
            }
            
		}

		public static void Exception(Exception e)
		{
			Write("! ! ! E X C E P T I O N ! ! !");
			string str = "\n\t{0}\n\t{1}\n";
			// The do-while loop logs the outer exception first, so e must not be null.
			do
			{
				Write(string.Format(str, e.Message, e.StackTrace));
				e = e.InnerException;
			} while (e != null);
		}
	}
}
