/*
 * Static helpers that read the focused window through Program.myWindowEyes. They classify the host
 * browser by window class name, read the browse-mode URL with its query string cut off, and fetch
 * the page's native document object for IE or Mozilla hosts. The rest are small formatting,
 * null-check, path and dialog utilities. Host, GetCurrentUrl and GetDocument keep no state between
 * calls, so each result reflects whichever window has focus when it is called; GetDocument relies
 * on Host, and GetCurrentUrl on MassageUrl.
 */
using System;
using System.Linq;
using WindowEyes;
using IAccessible2Lib;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using ISimpleDOM;
using System.Windows.Forms;

namespace BrowseModeEnhance
{
    public static class General
    {
        /// <summary>
        /// Composite format string for one "label: value" line ending in CRLF; for example,
        /// string.Format(DETAIL_FORMAT, "Name", "Go") gives "Name: Go\r\n".
        /// </summary>
        public static string DETAIL_FORMAT
        {
            get
            {
                return "{0}: {1}" + "\r\n";
            }
        }

        /// <summary>
        /// Worked out afresh on every read from the focused window's class name, using exact,
        /// case-sensitive comparisons; any class name other than the three listed yields unknown.
        /// </summary>
        public static Enums.Host Host
        {
            get
            {
                Enums.Host retHost = Enums.Host.unknown;
                string className = Program.myWindowEyes.FocusedWindow.ClassName;

                if (className.Equals("Internet Explorer_Server"))
                {
                    retHost = Enums.Host.ie;
                }
                else if (className.Equals("MozillaContentWindowClass"))
                {
                    retHost = Enums.Host.mozilla;
                }
                else if (className.Equals("Chrome_RenderWidgetHostHWND"))
                {
                    retHost = Enums.Host.chrome;
                }

                return retHost;
            }
        }

        /// <summary>
        /// Takes a dynamic argument, so any value can be passed without a cast; true only for a
        /// null reference or DBNull.Value, so an empty string or zero gives false.
        /// </summary>
        public static bool IsNull(dynamic value)
        {
            bool ret = false;
            if (value == null || DBNull.Value.Equals(value)) { ret = true; }
            return ret;
        }

        /// <summary>
        /// Gives an empty string when the focused window has no browse mode; otherwise the
        /// browse-mode URL cut at its first '?'.
        /// </summary>
        public static string GetCurrentUrl()
        {
            string currentUrl = string.Empty;

            BrowseMode2 bMode = Program.myWindowEyes.FocusedWindow.BrowseMode2;

            if (bMode != null)
            {
                currentUrl = General.MassageUrl(bMode.Url);
            }

            return currentUrl;
        }

        /// <summary>
        /// Walks from the browse-mode current element to its native COM interface, then to the
        /// document. For IE it reads the late-bound document property; for Mozilla it casts to
        /// IAccessible2 and then to ISimpleDOMDocument. Chrome and unknown hosts return null, and
        /// every exception is logged and swallowed, so callers see null rather than an exception.
        /// </summary>
        public static dynamic GetDocument()
        {
            dynamic retVal = null;
            try
            {
                dynamic currentElement = Program.myWindowEyes.FocusedWindow.BrowseMode2.CurrentElement;

                if (currentElement != null)
                {
                    dynamic nativeInterface = null;

                    try
                    {
                        // A separate try, so a failure to read the native interface is logged and
                        // leaves nativeInterface null, which skips the host-specific branch below.
                        nativeInterface = currentElement.NativeInterface;
                    }
                    catch (Exception ex)
                    {
                        MyDebug.Exception(ex);
                    }

                    // get the native interface
                    if (nativeInterface != null)
                    {
                        try
                        {
                            switch (General.Host)
                            {
                                case Enums.Host.ie:
                                    retVal = nativeInterface.document;
                                    break;

                                case Enums.Host.mozilla:
                                    // Casting a COM object to an interface performs
                                    // QueryInterface; if the interface is not supported, the
                                    // InvalidCastException lands in the surrounding catch and
                                    // retVal stays null.
                                    IAccessible2 myDoc = (IAccessible2)nativeInterface;
                                    if (myDoc != null)
                                    {
                                        try
                                        {
                                            retVal = (ISimpleDOMDocument)myDoc;
                                        }
                                        catch (Exception ex) { MyDebug.Exception(ex); }
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            MyDebug.Exception(ex);
                        }

                        nativeInterface = null;
                    }
                    currentElement = null;
                }
            }
            catch (Exception ex)
            {
                MyDebug.Exception(ex);
            }
            return retVal;
        }

        /// <summary>
        /// True only when a focused window exists and it exposes browse mode; unlike GetCurrentUrl,
        /// a null FocusedWindow gives false here instead of throwing.
        /// </summary>
        public static bool IsBrowseMode2Available()
        {
            bool brVal = false;
            Window window = Program.myWindowEyes.FocusedWindow;

            if (window != null)
            {
                BrowseMode2 bMode2 = window.BrowseMode2;
                brVal = bMode2 != null;
            }
            return brVal;
        }

        /// <summary>
        /// CodeBase is a file URI, and UriBuilder.Path returns its path still percent-escaped;
        /// unescaping first means a folder written as My%20Apps in the URI comes back as My Apps
        /// before the directory part is taken.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(new Uri(codeBase));
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Only exactly 1 counts as checked; 0, 2 and -1 all give false.
        /// </summary>
        public static bool IsChecked(int value)
        {
            return value == 1;
        }

        /// <summary>
        /// The same text and owner go to both the constructor and ShowDialog.
        /// </summary>
        public static void MsgBox(string msg, Window owner)
        {
            dlgMsgBox d = new dlgMsgBox(msg, owner);
            d.ShowDialog(msg,owner);
        }

        public static string MassageUrl(string url)
        {
            return url.Split('?')[0];
        }
    }
}
