using System.Collections.Generic;
using System.IO;
using Xunit;

public class BrowseModeEnhanceTests
{
    /// <summary>
    /// Colours come in hex, rgb(), hsl() and named forms. The body's #333333 reaches elements
    /// without a colour of their own, as checked for the link.
    /// </summary>
    const string Page = @"<html><body style='font-family: Arial; color: #333333'>
<h1>Heading one</h1>
<p style='color: #0000FF; background-color: rgb(255, 255, 0); font-weight: bold'>Blue on yellow.</p>
<p style='color: hsl(0, 100%, 50%); background-color: white'>Red in hsl.</p>
<a href='https://www.example.org/about?x=1'><img src='logo.png' alt='Example logo' width='120' height='40'></a>
<img src='photo.jpg' alt='A photo' title='Our office'>
<label for='email'>E-mail address</label><input id='email' type='text'>
<h2>Heading two</h2>
<p>Last paragraph.</p>
</body></html>";

    /// <summary>
    /// Each call starts from a fresh copy of the program, so no INI from another test is read. PAGE
    /// in the commands becomes the written page's path, and env entries are added to the child's
    /// environment.
    /// </summary>
    static string Run(string commands, out int exitCode, out string folder, IDictionary<string, string> env = null)
    {
        folder = Programs.NewFolder("BrowseModeEnhance");
        string page = Programs.Write(folder, "page.html", Page);
        return Programs.Run(folder, "BrowseModeEnhance.exe", commands.Replace("PAGE", page), out exitCode, env);
    }

    /// <summary>
    /// For tests that only read output; any exit code but 0 fails them.
    /// </summary>
    static string Run(string commands)
    {
        string output = Run(commands, out int exitCode, out string folder);
        Assert.Equal(0, exitCode);
        return output;
    }

    [Fact]
    public void StartsAttachedAndEndsWithWindowEyes()
    {
        string output = Run("quit\n", out int exitCode, out string folder);
        Assert.Equal(0, exitCode);
        Assert.Contains("update check: Browse Mode Enhance 1.0", output);
    }

    [Fact]
    public void ExitsWhenWindowEyesIsNotRunning()
    {
        // Without Window-Eyes this program exits with 2, where IEEnhance exits with 1.
        Run("quit\n", out int exitCode, out string folder, new Dictionary<string, string> { { "WINDOWEYES_RUNNING", "0" } });
        Assert.Equal(2, exitCode);
    }

    [Fact]
    public void ElementPropertiesOnAnInternetExplorerPage()
    {
        string output = Run(@"page ie PAGE https://www.example.org/index.html
goto (//p)[1]
hotkey hkBrowseModeElementProperties
show
press btnClose
goto (//p)[2]
hotkey hkBrowseModeElementProperties
show
press btnClose
goto //a
hotkey hkBrowseModeElementProperties
press chkAdvanced
show
press btnClose
goto (//img)[2]
hotkey hkBrowseModeElementProperties
show
press btnClose
goto //input
hotkey hkBrowseModeElementProperties
show
press btnClose
quit
");
        Assert.Contains("Tag: P\n    Text: Blue on yellow.\n    Font: Arial\n    Font style: normal\n    Foreground: blue, rgb(0,0,255)\n    Background: yellow, rgb(255,255,0)", output);
        Assert.Contains("Foreground: red, rgb(255,0,0)\n    Background: white, rgb(255,255,255)", output);
        Assert.Contains("Tag: A", output);
        Assert.Contains("Link: https://www.example.org/about?x=1\n    Image: logo.png\n    Source: <a href=", output);
        // Worked: 0x33 is 51 in each channel, and 51/255 is 20% lightness with no saturation,
        // hence hsl(0,0%,20%). The codes show only because chkAdvanced was pressed for the link.
        Assert.Contains("Foreground: dark slate gray, rgb(51,51,51), #333333, hsl(0,0%,20%)", output);
        Assert.Contains("Tag: IMG\n    File name: photo.jpg\n    Alternate text: A photo\n    Title: Our office", output);
        Assert.Contains("Type: text\n    Label: E-mail address", output);
        // Only with advanced on; the style list numbers its entries from 1.
        Assert.Contains("1. background-color | transparent", output);
    }

    [Fact]
    public void ElementPropertiesOnAFirefoxPage()
    {
        string output = Run(@"page mozilla PAGE https://www.example.org/index.html
goto (//p)[1]
hotkey hkBrowseModeElementProperties
press chkAdvanced
show
press btnClose
goto //a
hotkey hkBrowseModeElementProperties
show
quit
");
        Assert.Contains("Tag: P\n    Text: Blue on yellow.", output);
        Assert.Contains("Foreground: blue, rgb(0,0,255), #0000FF, hsl(240,100%,50%)", output);
        // Firefox gives the source with upper-case tags and double quotes.
        Assert.Contains("Source: <P style=\"color: #0000FF; background-color: rgb(255, 255, 0); font-weight: bold\">Blue on yellow.</P>", output);
        Assert.Contains("Link: https://www.example.org/about?x=1\n    Image: logo.png\n    Source: <A href=\"https://www.example.org/about?x=1\">", output);
    }

    [Fact]
    public void AdvancedIsKeptInTheIniFile()
    {
        // The checkbox is set, then the dialog is closed and reopened, so the tick seen afterwards
        // can only come from the saved setting.
        string output = Run(@"page ie PAGE
hotkey hkBrowseModeElementProperties
press chkAdvanced
press btnClose
hotkey hkBrowseModeElementProperties
show
quit
", out int exitCode, out string folder);
        Assert.Contains("[x] Show &advanced", output);
        // NewFolder copies no INI, so this file was written by this run.
        Assert.Contains("elementPropertiesShowAdvanced=1", File.ReadAllText(Path.Combine(folder, "BrowseModeEnhance.ini")));
    }

    [Fact]
    public void HotkeysAreNotTakenOutsideBrowseMode()
    {
        // In Notepad neither browse-mode hotkey is handled.
        string output = Run("window Notepad\nhotkey hkBrowseModeElementProperties\nhotkey hkPlacemarkerDialog\nquit\n");
        Assert.Contains("hotkey not taken: hkBrowseModeElementProperties", output);
        Assert.Contains("hotkey not taken: hkPlacemarkerDialog", output);
    }
}
