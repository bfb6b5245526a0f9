// Does what Outlook does with OutlookEnhanceAddin: starts the add-in, opens a meeting request in an inspector
// window, and so shows the meeting region in it. With a file name it saves a screenshot of the window there and ends.
using System;
using System.Drawing;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var outlook = new Outlook.Application();
        outlook.StartAddIn(typeof(OutlookEnhanceAddin.ThisAddIn).Assembly);

        var meeting = new Outlook.MeetingItem
        {
            SenderName = "Alice Example",
            SenderEmailAddress = "alice@example.org",
            SentOn = new DateTime(2026, 12, 1, 9, 30, 0),
            Subject = "Quarterly planning",
            HTMLBody = "<html><body><p>Agenda attached.</p><img src=\"http://example.org/logo.png\" alt=\"Company logo\">" +
                "<script>track();</script><p>See <a href=\"http://example.org/plan\">the plan</a>.</p></body></html>",
        };
        meeting.Appointment.RequiredAttendees = "Bob Example; Carol Example";
        meeting.Appointment.OptionalAttendees = "Dave Example";
        meeting.Appointment.Location = "Room 4";
        meeting.Appointment.Start = new DateTime(2026, 12, 15, 14, 0, 0);
        meeting.Appointment.End = new DateTime(2026, 12, 15, 15, 0, 0);
        meeting.AttachmentNames.Add("agenda.pdf");

        Form window = outlook.Display(meeting).Window;
        // the screenshot, once the window has been drawn on the screen
        var timer = new Timer { Interval = 1000 };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            using (var shot = new Bitmap(window.Width, window.Height))
            {
                using (var g = Graphics.FromImage(shot)) g.CopyFromScreen(window.Location, Point.Empty, shot.Size);
                shot.Save(args[0]);
            }
            window.Close();
        };
        if (args.Length > 0) timer.Start();
        Application.Run(window);
    }
}
