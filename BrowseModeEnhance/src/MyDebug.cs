/*
 * Writes timestamped debug lines to the debugger output and, when logToFile is set, also appends
 * them to a log file in the temp folder. Exception and DumpObject build text from an exception
 * chain or an object's JSON form and pass it through Write.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;
using System.IO;

namespace BrowseModeEnhance
{
    static class MyDebug
    {
        private static readonly object lockObj = new object();
        static TextWriter tw = null;
        static Boolean logToFile = false;

        public static void Write(string str)
        {
            string timeStr = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
            StringBuilder sb = new StringBuilder();
            // Each line starts with Environment.TickCount, milliseconds since system start, before
            // the wall-clock time.
            sb.Append(string.Format("[{0}] {1}: {2}\r\n", Environment.TickCount, timeStr, str));
            NativeMethods.OutputDebugString(sb.ToString());
            if (logToFile)
            {
                StringBuilder logFile = new StringBuilder();
                logFile.Append(string.Format("{0}\\{1}", Environment.ExpandEnvironmentVariables("%temp%"), "BrowseModeEnhance.log"));
                if (tw == null)
                {
                    // The writer is opened once, on the first logged line, and stays open for
                    // later calls.
                    tw = File.AppendText(logFile.ToString());
                }
                logFile.Clear();
                lock (lockObj)
                {
                    try
                    {
                        tw.Write(sb.ToString());
                        tw.Flush();
                    }
                    catch (Exception ex)
                    {
                        MyDebug.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// the exception method should record the exception info.
        /// </summary>
        public static string Exception(Exception e)
        {
            Write("===> EXCEPTION <===");
            string message_format = "\n{0}\n{1}\n";
            string sb = string.Empty;
            // Walks the inner-exception chain outermost first; an exception with one inner
            // exception yields two message and stack-trace blocks.
            do
            {
                sb += string.Format(message_format, e.Message, e.StackTrace);
                e = e.InnerException;
            } while (e != null);
            Write(sb);
            // The caller gets the same text that was logged.
            return sb;
        }

        public static void DumpObject(Object o)
        {
            JavaScriptSerializer jsonO = new JavaScriptSerializer();
            Write(jsonO.Serialize(o));
        }
    }
}
