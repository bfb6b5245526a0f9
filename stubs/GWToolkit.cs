// Stand-in for the GW Toolkit script's shared objects: the standard help dialog and the update check.
// The dialog prints its title and text; the update check prints what it was asked and reaches no network.
namespace GWToolkit
{
    public class StandardHelpDialog
    {
        public HelpDialog NewDialog => new HelpDialog();
    }

    public class HelpDialog
    {
        public string INIFileName, HelpTitle, HelpText, ScriptName, ScriptVersion, UpdateUrl;
        public string AboutAuthor, AboutReleaseDate, AboutCopyright, AboutWebsite;
        public bool UseAboutBox;

        public void Show() => WindowEyes.Host.Print("help dialog: " + HelpTitle + "\n" + HelpText);
    }

    public class CheckForUpdate
    {
        public UpdateCheck NewCheck => new UpdateCheck();
    }

    public class UpdateCheck
    {
        public string UpdateUrl, ScriptName, ScriptVersion;

        public void Check() => WindowEyes.Host.Print("update check: " + ScriptName + " " + ScriptVersion + " at " + UpdateUrl + " (not sent: no network)");
    }
}
