/*
 * Logging for the program: Write sends each line to the debugger output and appends it to a log
 * file named after the assembly in the temp folder. A single writer is opened on first use and
 * kept, and a lock guards both opening and writing. Exception formats an exception and its inner
 * exceptions with stack frames, sets the shared "exception" error code and logs the text through
 * Write. The writingException flag stops a failing Write from calling Exception again and again.
 */
using System;
using System.IO;
using System.Reflection;

namespace VirtualViewHelper
{
    static class MyDebug
    {
        public static string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;


        private static readonly object lockObj = new object();
        private static TextWriter tw = null;
        private static bool writingException = false;

        public static void Write(string str)
        {
            string line = string.Format("{0}\r\n", str);
            NativeMethods.OutputDebugString(line);

            try
            {
                string path = string.Format("{0}\\{1}.log", Environment.ExpandEnvironmentVariables("%temp%"), assemblyName);
                // Flushing every line keeps the file complete up to the last Write even if the
                // process ends abruptly.
                lock(lockObj)
                { 
                    if (tw == null)
                    {
                        tw = File.AppendText(path);
                    }

                    try
                    {
                        tw.Write(line);
                        tw.Flush();
                    }
                    catch(Exception e)
                    {
                        // Exception calls Write again; writingException lets that happen once, so
                        // a log that keeps failing cannot recurse.
                        Exception(e);
                    }
                }
                
            }
            catch(Exception e)
            {
                Exception(e);
            }
        }

        public static void DumpChunk(NativeMethods.StatChunk chunk)
        {
            Write("\t\tchunk.idChunk: " + chunk.idChunk);
            Write("\t\tchunk.locale: " + chunk.locale);
            Write("\t\tchunk.flags: " + chunk.flags);
            Write("\t\tchunk.cwcStartSource: " + chunk.cwcStartSource);
            Write("\t\tchunk.cwcLenSource: " + chunk.cwcLenSource);
            Write("\t\tchunk.breakType: " + chunk.breakType);

            NativeMethods.FullPropSpec attr = chunk.attribute;
            Write("\t\t\tattr.psProperty.ulKind: " + attr.psProperty.ulKind);
            Write("\t\t\tattr.psProperty.propid: " + attr.psProperty.propid);
            Write("\t\t\tattr.psProperty.lpwstr: " + attr.psProperty.lpwstr);
            Write("\t\t\tattr.guidPropSet: " + attr.guidPropSet.ToString());
        }

        /// <summary>
        /// Walks the exception and then each inner exception, producing lines such as
        /// "Filter.cs:96,21/Void ParseStream(System.IO.Stream)". Frame 0 is where the exception was
        /// thrown, so counting down lists the outermost caller first.
        /// </summary>
        public static string Exception(Exception e)
        {
            Program.vv_so.Error = Program.errorCodes["exception"];
            string ret = string.Empty;
            ret += string.Format("EXCEPTION: {0}\r\n", e.Message);
            do
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(e, true);
                System.Diagnostics.StackFrame[] frames = st.GetFrames();
                if (frames != null)
                {
                    for (int i = frames.Length - 1; i >= 0; i--)
                    {
                        System.Diagnostics.StackFrame frame = st.GetFrame(i);
                        string file = frame.GetFileName();
                        // Frames without file information, such as those with no symbols, print
                        // only the method.
                        if (!string.IsNullOrEmpty(file) && file.Length > 0)
                        {
                            ret += string.Format("{0}:{1},{2}/{3}\r\n", Path.GetFileName(frame.GetFileName()), frame.GetFileLineNumber(), frame.GetFileColumnNumber(), frame.GetMethod());
                        }
                        else
                        {
                            ret += string.Format("{0}\r\n", frame.GetMethod());
                        }
                    }
                }
                e = e.InnerException;
            } while (e != null);

            // when the log itself fails, Write reports that here: write it once, not again
            if (!writingException)
            {
                writingException = true;
                Write(ret);
                writingException = false;
            }
            return ret;
        }

    }
}
