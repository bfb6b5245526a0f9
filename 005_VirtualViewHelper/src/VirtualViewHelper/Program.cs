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
    }
}
