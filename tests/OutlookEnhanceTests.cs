/*
 * Drives the add-in's meeting form region through a shared Outlook Application that loads the
 * add-in once. The ShowMeeting helper displays a filled meeting request and returns the region
 * control. The tests read the region's named child controls, trigger its buttons and menu items,
 * and check what is written to redirected console output, to the clipboard and to control sizes.
 * Two further tests call the add-in's General helpers directly, changing ThisAddIn.weapp, an INI
 * file or a registry key, and restore them in finally blocks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

// The meeting region in the Outlook stand-in, joined as the example does it: the add-in started, a meeting
// request opened in an inspector window
public class OutlookEnhanceTests
{
    /// <summary>
    /// Shared by every test in the class, so the add-in is started only once. The first ShowMeeting
    /// call creates it, which is why the registry test calls ShowMeeting before it touches
    /// outlook.Version.
    /// </summary>
    static Outlook.Application outlook;

    /// <summary>
    /// Builds a meeting request with a sender, required and optional attendees, a location, an
    /// hour-long slot and one attachment, then displays it. The first control of the inspector
    /// window is returned as the region. Each call opens a new window, so two calls give two
    /// separate regions.
    /// </summary>
    static Control ShowMeeting()
    {
        if (outlook == null)
        {
            outlook = new Outlook.Application();
            // Loads the add-in from the assembly that holds ThisAddIn before any item is
            // displayed.
            outlook.StartAddIn(typeof(OutlookEnhanceAddin.ThisAddIn).Assembly);
        }
        var meeting = new Outlook.MeetingItem
        {
            SenderName = "Alice Example", SenderEmailAddress = "alice@example.org", SentOn = new DateTime(2026, 12, 1, 9, 30, 0),
            Subject = "Quarterly planning", HTMLBody = "<p>Agenda</p>",
        };
        meeting.Appointment.RequiredAttendees = "Bob Example";
        meeting.Appointment.OptionalAttendees = "Dave Example";
        meeting.Appointment.Location = "Room 4";
        meeting.Appointment.Start = new DateTime(2026, 12, 15, 14, 0, 0);
        meeting.Appointment.End = new DateTime(2026, 12, 15, 15, 0, 0);
        meeting.AttachmentNames.Add("agenda.pdf");
        Form window = outlook.Display(meeting).Window;
        Control region = window.Controls[0];
        // Calls Application.DoEvents until the From box has text, at most 1000 times, so fields
        // are read only after the region has filled them. If they never fill, the assertions fail
        // instead of the test hanging.
        for (int i = 0; i < 1000 && region.Controls["editFrom"].Text == ""; i++) Application.DoEvents();
        return region;
    }

    /// <summary>
    /// Looks the control up by name; for an unknown name Controls[name] returns null and reading
    /// Text throws.
    /// </summary>
    static string Field(Control region, string name) => region.Controls[name].Text;

    [Fact]
    public void TheRegionShowsTheMeetingAndItsAttachments()
    {
        // The original writer is saved so finally can restore it even when an assertion throws;
        // otherwise later tests would keep writing into this test's StringWriter.
        TextWriter console = Console.Out;
        try
        {
            var output = new StringWriter();
            // Output is captured because the region's actions report themselves by writing to the
            // console.
            Console.SetOut(output);
            Control region = ShowMeeting();
            Assert.Equal("From: ", Field(region, "lblFrom"));
            Assert.Equal("Alice Example", Field(region, "editFrom"));
            Assert.Equal("Bob Example", Field(region, "editRequired"));
            Assert.Equal("Dave Example", Field(region, "editOptional"));
            Assert.Equal("Room 4", Field(region, "editLocation"));
            Assert.Equal("Quarterly planning", Field(region, "editSubject"));
            // The expected text uses the current culture's full date/time pattern "f", so the
            // comparison holds under any culture.
            Assert.Equal(new DateTime(2026, 12, 15, 14, 0, 0).ToString("f"), Field(region, "editStartTime"));
            Assert.Equal("Attachments...", Field(region, "btnAttachments"));
            ((Button)region.Controls["btnAttachments"]).PerformClick();
            // Clicking the attachments button writes the attachment names, and agenda.pdf is the
            // only attachment ShowMeeting adds.
            Assert.Contains("attachments: agenda.pdf", output.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void TheContextMenuSendsMailAddsTheContactAndCopies()
    {
        TextWriter console = Console.Out;
        try
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Control region = ShowMeeting();
            // a click on an item: Mono's PerformClick does not raise the menu's ItemClicked, a mouse click does
            var itemClicked = typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The Required box is handled before the From box, which fixes the order of the
            // console lines checked below. Each box is made the active control before every item
            // of its context menu is raised, as a right click on it would.
            foreach (string field in new[] { "editRequired", "editFrom" })
            {
                var edit = (TextBox)region.Controls[field];
                ((ContainerControl)region).ActiveControl = edit;
                foreach (ToolStripItem item in edit.ContextMenuStrip.Items)
                    itemClicked.Invoke(edit.ContextMenuStrip, new object[] { new ToolStripItemClickedEventArgs(item) });
            }
            // The Required box holds only a name, so mail goes to that name and the contact shows
            // it as both name and address. Carriage returns are stripped so this newline-joined
            // expectation also matches Windows line endings.
            Assert.Contains("mail window opened: to Bob Example\ncontact window opened: Bob Example <Bob Example>\n", output.ToString().Replace("\r", ""));
            // For the From box the sender's address is used as the mail recipient.
            Assert.Contains("mail window opened: to alice@example.org", output.ToString());
            Assert.Contains("contact window opened: Alice Example <alice@example.org>", output.ToString());
            // The From box's copy item runs last, so the clipboard ends up holding the sender's
            // name.
            Assert.Equal("Alice Example", Clipboard.GetText());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void EachMeetingWindowSizesItsOwnBody()
    {
        // The second region's body width is recorded before anything changes, to show later that
        // resizing the first window leaves it untouched.
        Control first = ShowMeeting(), second = ShowMeeting();
        var body = first.Controls["webBrowser1"];
        int secondWidth = second.Controls["webBrowser1"].Width;
        // the first meeting has no attachments, the active second one has
        ((Outlook.MeetingItem)((Microsoft.Office.Tools.Outlook.FormRegionBase)first).OutlookItem).AttachmentNames.Clear();
        // the first body has loaded (Mono's WebBrowser raises no DocumentCompleted) and its window is resized
        var completed = typeof(WebBrowser).GetMethod("OnDocumentCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The attachments were cleared first, so the completed-document handler runs on an item
        // that has none.
        completed.Invoke(body, new object[] { new WebBrowserDocumentCompletedEventArgs(new Uri("about:blank")) });
        // The first window shrinks by 100; its body is then expected at the active inspector's
        // width minus 20.
        first.FindForm().Width -= 100;
        Assert.Equal(outlook.ActiveInspector().Width - 20, body.Width);
        Assert.Equal(secondWidth, second.Controls["webBrowser1"].Width);
        // Only the region whose item lost its attachments hides the button.
        Assert.False(first.Controls["btnAttachments"].Visible);
        Assert.True(second.Controls["btnAttachments"].Visible);
    }

    [Fact]
    public void SanitizeReplacesImagesAndScriptsWhenTheIniHidesImages()
    {
        // The three images cover alt text, a title, and neither, and a script follows, so each
        // replacement rule is exercised.
        const string html = "<p>Hi</p><img src=\"a.png\" alt=\"Logo\"><img title=\"Chart\" src=\"b.png\"><img src=\"c.png\"><script>track();</script>";
        var weapp = OutlookEnhanceAddin.ThisAddIn.weapp;
        try
        {
            // With weapp null, the HTML is returned unchanged.
            OutlookEnhanceAddin.ThisAddIn.weapp = null;
            Assert.Equal(html, OutlookEnhanceAddin.General.Sanitize(html));
            OutlookEnhanceAddin.ThisAddIn.weapp = new WindowEyes.Application();
            // NewFolder copies no .ini files, so the fresh profile has no INI yet and the HTML
            // still comes back as is.
            string profile = Programs.NewFolder("OutlookEnhanceAddin");
            WindowEyes.Profile.activePath = profile;
            Assert.Equal(html, OutlookEnhanceAddin.General.Sanitize(html));
            Programs.Write(profile, "OutlookEnhance.ini", "[AddinConfig]\nShowImages=0\n");
            // With ShowImages=0, each image becomes its alt text in brackets, else its title, else
            // a dash, and the script is dropped entirely.
            Assert.Equal("<p>Hi</p>[Logo][Chart][-]", OutlookEnhanceAddin.General.Sanitize(html));
        }
        finally
        {
            // weapp is static, so it is restored for the other tests.
            OutlookEnhanceAddin.ThisAddIn.weapp = weapp;
        }
    }

    [Fact]
    public void ExternalContentIsBlockedUnlessTheRegistrySaysNot()
    {
        ShowMeeting();
        // The key holds the major and minor parts of the version set next, 99.7.
        const string key = @"Software\Microsoft\Office\99.7\Outlook\Options\Mail";
        outlook.Version = "99.7.0.0";
        try
        {
            // With no value under the key, content counts as blocked (1).
            Assert.Equal(1, OutlookEnhanceAddin.General.IsExternalContentBlocked());
            using (var mail = Registry.CurrentUser.CreateSubKey(key)) mail.SetValue("BlockExtContent", 0);
            Assert.Equal(0, OutlookEnhanceAddin.General.IsExternalContentBlocked());
            // "99" has no minor part, so the value under 99.7 is no longer found and the result
            // falls back to blocked.
            outlook.Version = "99";
            Assert.Equal(1, OutlookEnhanceAddin.General.IsExternalContentBlocked());
        }
        finally
        {
            // DeleteSubKeyTree with false does not throw if the key tree is already gone.
            outlook.Version = "16.0.0.0";
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\99.7", false);
        }
    }
}
