/*
 * Checks that RemoteAssistStrings reads its text from the embedded resources, including a format
 * string that takes a name and one value made of several labels joined without separators.
 */
using RemoteAssist.Resources;
using Xunit;

public class RemoteAssistTests
{
    [Fact]
    public void StringsComeFromTheEmbeddedResources()
    {
        Assert.Equal("Windows Remote Assistance", RemoteAssistStrings.IDS_MAIN_TITLE);
        Assert.Equal("Ask &someone to help", RemoteAssistStrings.IDS_ASKFORHELP_STATIC_1);
        Assert.Equal("Connected to Bob", string.Format(RemoteAssistStrings.IDS_CONNECTED_TO, "Bob"));
        Assert.Equal("Alternate File RequestAlternate Help RequestAsk for Help", RemoteAssistStrings.IDS_ASKFORHELP_ALTERNATE_HELP_REQUEST);
        Assert.Equal("Attempting to authenticate connection...", RemoteAssistStrings.IDS_WAITING_ON_AUTH);
    }
}
