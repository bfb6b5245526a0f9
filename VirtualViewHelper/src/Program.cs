/*
 * Starts the helper process. It connects to the host screen reader, fetches VirtualView's shared
 * object and publishes the Ocr, UIA and AquireImage objects under fixed names. It then pumps
 * Windows messages until the host shuts down. The static fields hold state that other classes
 * read, such as progress, error codes and the ini file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;//For assembly information.
using WindowEyes;// The_App,SharedObject,...
namespace VirtualViewHelper {
    class Program {
        public static string path {
            get {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }
        public static WindowEyes.Application weapp = null;
        public static WindowEyes.SharedObjects sos = null;
        public static dynamic vv_so = null;
        public static Scripting.Dictionary errorCodes = null;
        public static IniFile iniFile = null;

        // VirtualView's shared object, and the names under which VirtualView finds the helper's objects
        const string SO_VIRTUALVIEW = "VirtualView";
        const string SO_OCR = "VirtualViewHelper.Ocr";
        const string SO_UIA = "VirtualViewHelper.UIA";
        const string SO_AQUIREIMAGE = "VirtualViewHelper.AquireImage";

        /// <summary>
        /// Single-threaded apartment for the COM objects and the Windows Forms message loop.
        /// </summary>
        [STAThread]
        static int Main() {
            // Any failure while connecting is swallowed, leaving vv_so null so Main returns 1.
            try {
                weapp = new WindowEyes.Application();
                weapp.ClientIdentify(System.Diagnostics.Process.GetCurrentProcess().Id);
                sos = weapp.SharedObjects;
                vv_so = sos.Get(SO_VIRTUALVIEW, 0);
            }
            catch (Exception) {
            }
            // MyDebug reports errors to VirtualView: without it the helper has nothing to do
            if (vv_so == null)
                return 1;

            try {
                errorCodes = vv_so.ErrorCodes;
                iniFile = vv_so.IniFile;
                sos.Register(SO_OCR, new Ocr());
                sos.Register(SO_UIA, new UIA());
                sos.Register(SO_AQUIREIMAGE, new AquireImage());
                weapp.ClientInformation.OnShutdown += () => System.Windows.Forms.Application.Exit();
                // Run blocks without a form and keeps the process alive to serve calls on the
                // registered objects. When the shutdown handler above exits the loop, Main returns
                // 0.
                System.Windows.Forms.Application.Run();
                return 0;
            }
            catch (Exception e) {
                MyDebug.Exception(e);
                return 1;
            }
        }
    }
}
