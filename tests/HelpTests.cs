using Xunit;

public class HelpTests
{
    [Fact]
    public void HelpFromTheMenuAndScriptHelpUntilTheToolkitUnloads()
    {
        string folder = Programs.NewFolder("BrowseModeEnhance");
        // Menu help works first. After the toolkit unloads, the help hotkey only asks for the
        // toolkit, and it works again once the toolkit is loaded.
        string output = Programs.Run(folder, "BrowseModeEnhance.exe", "menu menu_help\ntoolkit unload\nhelp\ntoolkit load\nhelp\nquit\n", out int exitCode);
        // Carriage returns are removed so the verbatim string matches the program's \n output when
        // this file has CRLF line ends.
        string help = @"help dialog: BrowseModeEnhance 1.0
Element Properties - shows the properties of the current browse mode element

      &Details - editbox - the element's tag, text, font, colours, link, image and input details
      Show &advanced - checkbox (ALT+A) - also shows the link and image addresses, sizes, source, colour codes and styles
".Replace("\r", "");
        Assert.StartsWith("update check: Browse Mode Enhance 1.0 at http://www.scripts.example/scripts/BrowseModeEnhance/xml", output);
        Assert.Contains("> menu menu_help\n" + help, output);
        Assert.Contains("      &Hotkey - combobox (ALT+H) - the number that jumps to the placemarker with the placemarker hotkey, or None\n", output);
        Assert.Contains("> help\nspeak: Browse Mode Enhance needs the GW Toolkit for its help. Please load the GW Toolkit.\n> toolkit load\n> help\n" + help, output);
        // The update check runs once per start, not again when the toolkit reloads.
        Assert.Single(output.Split('\n'), line => line.StartsWith("update check:"));
    }

    [Fact]
    public void NoUpdateCheckWhenTheIniSaysSo()
    {
        string folder = Programs.NewFolder("BrowseModeEnhance");
        Programs.Write(folder, "BrowseModeEnhance.ini", "[Automatic_Updates]\nOnScriptStart=0\n");
        string output = Programs.Run(folder, "BrowseModeEnhance.exe", "quit\n", out int exitCode);
        Assert.DoesNotContain("update check:", output);
    }
}
