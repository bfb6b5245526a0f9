using System;
using System.IO;
using Xunit;

public class IEEnhanceTests
{
    /// <summary>
    /// The bar text comes first, then the buttons, split by '|'. Text after '=' is spoken after the
    /// button's name, as in "Save has a menu".
    /// </summary>
    const string Bar = "notificationbar Do you want to open or save setup.zip?|Open|Save=has a menu|Cancel\n";

    static string Run(string commands, string ini = null)
    {
        string folder = Programs.NewFolder("IEEnhance");
        if (ini != null) Programs.Write(folder, "IEEnhance.ini", ini);
        string output = Programs.Run(folder, "IEEnhance.exe", commands, out int exitCode);
        Assert.Equal(0, exitCode);
        return output;
    }

    [Fact]
    public void AnnouncesTheNotificationBarAndServesTheIEAddOn()
    {
        // Before any bar, AnnounceNotification says there is none. Two increments and one
        // decrement leave RefCount at 1, and MonitorProcessID with no argument reads back the
        // value set.
        string output = Run("call com.GWMicro.IEEnhance AnnounceNotification\nwindow IEFrame\n" + Bar +
            "call com.GWMicro.IEEnhance Increment\ncall com.GWMicro.IEEnhance Increment\ncall com.GWMicro.IEEnhance Decrement\n" +
            "call com.GWMicro.IEEnhance RefCount\ncall com.GWMicro.IEEnhance MonitorProcessID 4242\ncall com.GWMicro.IEEnhance MonitorProcessID\n");
        Assert.Contains("> call com.GWMicro.IEEnhance AnnounceNotification\nspeak: No notification bar\n", output);
        Assert.Contains("play: IEEnhance.wav\nspeak: Do you want to open or save setup.zip?, Open , Save has a menu, Cancel , \n", output);
        Assert.Contains("RefCount: 1\n", output);
        Assert.Contains("MonitorProcessID: 4242\n", output);
    }

    [Fact]
    public void TheIniChoosesTheSoundTextAndButtons()
    {
        string output = Run(Bar + "call com.GWMicro.IEEnhance AnnounceNotification\n", "[NotificationBar]\nPlaySound=0\nSpeakButtons=0\n");
        Assert.DoesNotContain("play:", output);
        Assert.Contains("speak: Do you want to open or save setup.zip?, \n", output);
        output = Run(Bar, "[NotificationBar]\nSpeakText=0\n");
        Assert.Contains("play: IEEnhance.wav\nspeak: Open , Save has a menu, Cancel , \n", output);
        // With both text and buttons off there is nothing to read, and the bar is reported as
        // missing.
        output = Run(Bar, "[NotificationBar]\nSpeakText=0\nSpeakButtons=0\n");
        Assert.Contains("speak: No notification bar\n", output);
    }

    [Fact]
    public void WithoutWindowEyesItExits()
    {
        string folder = Programs.NewFolder("IEEnhance");
        Programs.Run(folder, "IEEnhance.exe", "", out int exitCode, new System.Collections.Generic.Dictionary<string, string> { { "WINDOWEYES_RUNNING", "0" } });
        // Exit code 1 here, where BrowseModeEnhance uses 2.
        Assert.Equal(1, exitCode);
    }

    // IE 10 and later: the monitor listens for UI Automation's system alert in the active window
    [Fact]
    public void NotificationBarUIAAnnouncesOnTheSystemAlert()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        WindowEyes.Window focused = WindowEyes.Host.FocusedWindow;
        Console.SetOut(output);
        try
        {
            // The monitor runs in this process, so the statics it reads are set here by hand.
            IEEnhance.Program.weapp = new WindowEyes.Application();
            IEEnhance.Program.ci = IEEnhance.Program.weapp.ClientInformation;
            IEEnhance.Program.ci.ScriptPath = Programs.NewFolder("IEEnhance");
            IEEnhance.Program.myINIFile = Path.Combine(IEEnhance.Program.ci.ScriptPath, "IEEnhance.ini");
            IEEnhance.Program.strings = new IEEnhance.LanguageStrings(Path.Combine(IEEnhance.Program.ci.ScriptPath, "IEEnhance.xml"));
            IEEnhance.Program.client = new UIAutomationClient.CUIAutomation();
            // a bar that is up when the monitor starts is announced at once
            var bar = new WindowEyes.Window("Frame Notification Bar");
            bar.element.Add(new UIAutomationClient.UIElement(UIAutomationClient.UIA_ControlTypeIds.UIA_ButtonControlTypeId, "Close"));
            WindowEyes.Host.FocusedWindow = bar;
            // Reset before the monitor exists, so the wait below only counts speech that follows
            // its start.
            WindowEyes.Host.spoken.Reset();
            var monitor = new IEEnhance.NotificationBarUIA();
            // WaitOne is false after 10 seconds without speech, which fails the test.
            Assert.True(WindowEyes.Host.spoken.WaitOne(10000));
            WindowEyes.Host.spoken.Reset();
            WindowEyes.Host.ShowNotificationBar(new[] { "Pop-ups were blocked.", "Allow once" });
            Assert.True(WindowEyes.Host.spoken.WaitOne(10000));
            // Keeps the monitor reachable until both announcements are heard.
            GC.KeepAlive(monitor);
        }
        finally
        {
            Console.SetOut(console);
            WindowEyes.Host.FocusedWindow = focused;
        }
        // Lines written through Console end in Environment.NewLine; the expected text uses \n.
        Assert.Contains("play: IEEnhance.wav\nspeak: Close , \n", output.ToString().Replace("\r\n", "\n"));
        Assert.Contains("play: IEEnhance.wav\nspeak: Pop-ups were blocked., Allow once , \n", output.ToString().Replace("\r\n", "\n"));
    }
}
