/*
 * Writes timestamped lines to the debugger output through OutputDebugString. Exception logs an
 * exception's message, source, stack trace and target site, then its inner exception if present
 * and each Data entry, one Write per part.
 */
using System;
using WindowEyes;

namespace IEEnhance
{
	internal static class MyDebug
	{	
		public static void Write( string str )
		{
			DateTime dt = DateTime.Now;
			string sFullTime = dt.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
			// Each line is prefixed with Environment.TickCount in brackets, then the local date
			// and time, and ends with CRLF.
			string sStr = String.Format( "[{0}] {1}: {2}\r\n", Environment.TickCount, sFullTime, str );

			NativeMethods.OutputDebugString( sStr );
		}

		public static void Exception( Exception e )
		{
			Write( "! ! ! E X C E P T I O N ! ! !" );

			Write( String.Format( "\n\t{0}\n\t{1}\n\t{2}\n\t{3}\n",
				e.Message,
				e.Source,
				e.StackTrace,
				e.TargetSite ) );

			Write( "e.InnerException? " + ( e.InnerException != null ) );

			if ( e.InnerException != null )
			{
				Exception ie = e.InnerException;
				Write( String.Format( "\t\t{0}\n\t\t{1}\t\t{2}\n\t\t{3}",
					ie.Message,
					ie.Source,
					ie.StackTrace,
					ie.TargetSite ) );
			}

			Write( "e.data.Count: " + e.Data.Count );

			foreach ( System.Collections.DictionaryEntry t in e.Data )
			{
				Write( String.Format( "\t\t\t{0} = {1}\n", t.Key, t.Value ) );
			}
		}
	}
}
