/*
 * Runs BrowseModeEnhance as a separate process on a small HTML page, feeding it scripted host
 * commands (page loads, hotkeys, dialog presses) and checking the text it prints. The first test
 * adds, renames, deletes and jumps to placemarkers through the dialog and checks what is saved to
 * Placemarkers.xml. It then reruns in the same folder on another page to test the show-all filter.
 * The second test starts from a prepared XML file to check hotkeys and next/prior navigation with
 * wrapping.
 */
using System.IO;
using Xunit;

public class PlacemarkerTests
{
    /// <summary>
    /// One h1, two h2 headings and one image give placemarkers distinct targets; the paths in Saved
    /// point at these elements.
    /// </summary>
    const string Page = @"<html><body>
<h1>Heading one</h1><p>First paragraph.</p>
<h2>Contact</h2><p>Second paragraph.</p>
<img src='photo.jpg' alt='A photo' title='Our office'>
<h2>Links</h2><p>Last paragraph.</p>
</body></html>";

    /// <summary>
    /// Writes the page into the folder and replaces each PAGE token in the commands with its path;
    /// a nonzero exit code fails the test.
    /// </summary>
    static string Run(string folder, string commands)
    {
        string page = Programs.Write(folder, "page.html", Page);
        string output = Programs.Run(folder, "BrowseModeEnhance.exe", commands.Replace("PAGE", page), out int exitCode);
        Assert.Equal(0, exitCode);
        return output;
    }

    [Fact]
    public void DialogAddsUpdatesDeletesAndJumps()
    {
        string folder = Programs.NewFolder("BrowseModeEnhance");
        // Three placemarkers are added. The first takes hotkey 2 from cbID, the second applies to
        // the whole domain, and the third has no hotkey and is renamed, then deleted. Last, on the
        // h1, an empty name leaves Add disabled.
        string output = Run(folder, @"page ie PAGE https://www.example.org/index.html
goto (//h2)[1]
hotkey hkPlacemarkerDialog
choose cbID 2
press btnAdd
press btnClose
goto (//h2)[2]
hotkey hkPlacemarkerDialog
press rbtnDomain
press btnAdd
press btnClose
goto //img
hotkey hkPlacemarkerDialog
choose cbID None
press btnAdd
show
select lvPlacemarkers 3
type txtName Office photo
press btnAdd
show
select lvPlacemarkers 3
press btnDelete
select lvPlacemarkers 1
press btnJumpTo
hotkey hkLine
goto //h1
hotkey hkPlacemarkerDialog
type txtName
show
press btnAdd
focus cbID
focus txtName
show
press btnClose
quit
");
        // Each list row reads hotkey | name | applies-to | value; a domain placemarker stores only
        // the host.
        Assert.Contains("    1. 2 | Contact | webpage | https://www.example.org/index.html\n    2. 1 | Links | domain | www.example.org\n    3. None | A photo | webpage |", output);
        Assert.Contains("    3. None | Office photo | webpage |", output);
        Assert.Contains("> hotkey hkLine\nspeak: Contact", output);
        Assert.Contains("btnAdd (button, disabled): &Add", output);
        Assert.Contains("btnAdd is disabled", output);
        // the new placemarker's hotkey is the next after the highest of this page, 3: no duplicate to warn of
        Assert.DoesNotContain("dialog opened: Message", output);
        // Only the two kept placemarkers are saved, so nothing of the deleted photo entry remains.
        string xml = File.ReadAllText(Path.Combine(folder, "Placemarkers.xml"));
        Assert.Contains("<Name>Links</Name>", xml);
        Assert.DoesNotContain("photo", xml);

        // This run reuses the folder and so loads the saved file. On another page of the same host
        // only the domain placemarker is listed until chkShowAll is pressed. The new one gets
        // hotkey 2, one past that page's highest, 1.
        output = Run(folder, "page ie PAGE https://www.example.org/other.html\nhotkey hkPlacemarkerDialog\nshow\npress chkShowAll\nshow\ntype txtName Other\npress btnAdd\nshow\nquit\n");
        Assert.Contains("  lvPlacemarkers (listview): \n    1. 1 | Links | domain | www.example.org\n  chkShowAll", output);
        Assert.Contains("    1. 2 | Contact | webpage | https://www.example.org/index.html\n    2. 1 | Links | domain | www.example.org\n  chkShowAll", output);
        Assert.Contains("    2. 1 | Links | domain | www.example.org\n    3. 2 | Other | webpage | https://www.example.org/other.html\n  chkShowAll", output);
    }

    /// <summary>
    /// Hotkeys 8 and 9 are on the index page or its domain, and 3 belongs to another page.
    /// </summary>
    const string Saved = @"<?xml version='1.0'?>
<ArrayOfPlacemarker xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>
  <Placemarker><ID>0</ID><HotkeyID>8</HotkeyID><Name>Links</Name><AppliesTo>webpage</AppliesTo>
    <Value>https://www.example.org/index.html</Value><Path>/html[1]/body[1]/h2[2]</Path></Placemarker>
  <Placemarker><ID>1</ID><HotkeyID>9</HotkeyID><Name>Contact</Name><AppliesTo>domain</AppliesTo>
    <Value>www.example.org</Value><Path>/html[1]/body[1]/h2[1]</Path></Placemarker>
  <Placemarker><ID>2</ID><HotkeyID>3</HotkeyID><Name>Elsewhere</Name><AppliesTo>webpage</AppliesTo>
    <Value>https://www.example.org/other.html</Value><Path>/html[1]/body[1]/h1[1]</Path></Placemarker>
</ArrayOfPlacemarker>";

    [Fact]
    public void HotkeyJumpAndNextPriorWithWrap()
    {
        string folder = Programs.NewFolder("BrowseModeEnhance");
        Programs.Write(folder, "Placemarkers.xml", Saved);
        // The ?q=1 query string still matches the index page, so hotkey 8 finds Links while hotkey
        // 3, set for other.html, finds nothing.
        string output = Run(folder, @"page ie PAGE https://www.example.org/index.html?q=1
hotkey hkPlacemarkerHotkey 8
hotkey hkPlacemarkerHotkey 3
goto //h1
hotkey hkPlacemarkerNext
hotkey hkPlacemarkerNext
hotkey hkPlacemarkerNext
hotkey hkPlacemarkerPrior
hotkey hkPlacemarkerDialog
focus cbID
focus txtName
show
press btnClose
press btnClose
page ie PAGE https://www.example.net/
hotkey hkPlacemarkerNext
window Notepad
hotkey hkPlacemarkerHotkey 8
quit
");
        Assert.Contains("> hotkey hkPlacemarkerHotkey 8\nspeak: Links\n> hotkey hkPlacemarkerHotkey 3\nspeak: No placemarker", output);
        // From the h1, Next visits Contact and then Links, then wraps from the bottom back to
        // Contact; Prior from Contact wraps from the top to Links.
        Assert.Contains(@"> hotkey hkPlacemarkerNext
speak: Contact
> hotkey hkPlacemarkerNext
speak: Links
> hotkey hkPlacemarkerNext
speak: Wrapping from bottom
speak: Contact
> hotkey hkPlacemarkerPrior
speak: Wrapping from top
speak: Links", output.Replace("\r", ""));
        // with 8 and 9 taken the next hotkey is 9: a duplicate
        Assert.Contains("dialog opened: Message", output);
        Assert.Contains("lblMsg (static): Hotkey 1 is already used by another placemarker on this page.", output);
        // On a page of another host, and then in a non-browser window, neither Next nor a hotkey
        // finds a placemarker.
        Assert.Contains("> hotkey hkPlacemarkerNext\nspeak: No placemarker\n> window Notepad\n> hotkey hkPlacemarkerHotkey 8\nspeak: No placemarker\n> quit", output);
    }
}
