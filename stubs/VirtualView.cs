// Stand-in for the VirtualView script, the helper's caller: its shared object ("VirtualView": error codes, INI
// file, the file read, pages and progress, UIA elements) and the host commands that make VirtualView call the
// helper's shared objects and print what comes back. VirtualView's INI file is VirtualView.ini in the current
// folder; with VIRTUALVIEW_RUNNING=0 VirtualView is not running.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VirtualView
{
    public class VirtualView
    {
        static readonly string[] codes = { "exception", "errorAlloc", "noTiffFilter", "noFilter", "parseError", "progressCanceled" };
        bool cancelNext, canceled;

        public VirtualView()
        {
            for (int i = 0; i < codes.Length; i++) ErrorCodes.Add(codes[i], i + 1);
        }

        public Scripting.Dictionary ErrorCodes { get; } = new Scripting.Dictionary();
        public WindowEyes.IniFile IniFile { get; } = new WindowEyes.IniFileOnDisk(Path.GetFullPath("VirtualView.ini"));
        public int Error { get; set; }
        public string File { get; set; }
        public int Pages { get; set; }

        public void InitProgress(int steps)
        {
            canceled = cancelNext;
            cancelNext = false;
            WindowEyes.Host.Print("progress: 0 of " + steps);
        }

        public void Progress(int step) => WindowEyes.Host.Print("progress: " + step);

        public bool ProgressCanceled => canceled;

        public void CloseProgress() => canceled = false;

        public Element UIAElement() => new Element();

        public class Element
        {
            public string Name { get; set; }
            public WindowEyes.ScreenRectangle ScreenRectangle { get; set; }
        }

        internal static void Start()
        {
            if (Environment.GetEnvironmentVariable("VIRTUALVIEW_RUNNING") != "0")
                WindowEyes.SharedObjects.Running.Set("VirtualView", new VirtualView());
        }

        // virtualview read FILE | window [HANDLE] | clipboard | windowtext [HANDLE] | camera | cancel
        internal static void Command(string verb, string argument)
        {
            var vv = (VirtualView)WindowEyes.SharedObjects.Running.Get("VirtualView", 0);
            vv.Error = 0;
            vv.Pages = 0;
            switch (verb)
            {
                case "read":
                    vv.Report(Call("Ocr", "PerformOcr", Path.GetFullPath(argument)));
                    break;
                case "window":
                    vv.Report(Call("Ocr", "PerformOcr", argument.Length > 0 ? argument : WindowEyes.Host.FormHandle.ToString()));
                    break;
                case "clipboard":
                    vv.Report(Call("Ocr", "PerformOcr", ""));
                    break;
                case "windowtext":
                    object uia = WindowEyes.SharedObjects.Running.Get("VirtualViewHelper.UIA", 0);
                    var elements = (Scripting.Dictionary)uia.GetType().GetField("elements").GetValue(uia);
                    vv.Report(Call("UIA", "GetWindowText", argument.Length > 0 ? int.Parse(argument) : WindowEyes.Host.FocusedWindow.Handle));
                    foreach (object key in elements)
                    {
                        var e = (Element)elements[key];
                        WindowEyes.Host.Print(string.Format("element: {0} ({1}, {2}, {3}, {4})", e.Name, e.ScreenRectangle.Left, e.ScreenRectangle.Top, e.ScreenRectangle.Right, e.ScreenRectangle.Bottom));
                    }
                    break;
                case "camera":
                    Call("AquireImage", "Get");
                    WindowEyes.Host.Print("scan: " + Call("AquireImage", "Scan"));
                    break;
                case "cancel":
                    vv.cancelNext = true;
                    break;
            }
        }

        static object Call(string helperObject, string method, params object[] args)
        {
            object so = WindowEyes.SharedObjects.Running.Get("VirtualViewHelper." + helperObject, 0);
            try
            {
                return so.GetType().GetMethod(method).Invoke(so, args);
            }
            catch (TargetInvocationException e)
            {
                WindowEyes.Host.Print("call failed: " + e.InnerException.Message);
                return null;
            }
        }

        void Report(object result)
        {
            if (Pages > 0) WindowEyes.Host.Print("pages: " + Pages);
            if (Error > 0) WindowEyes.Host.Print("error: " + codes[Error - 1]);
            if (result != null) WindowEyes.Host.Print("text: " + result.ToString().Trim().Replace("\r\n", "\n"));
        }
    }
}
